using UnityEngine;
using UnityEngine.UI;
using Lorlara.Characters;

namespace Lorlara
{
    /// <summary>
    /// Holds the four sheep (index = WoolType) with their levels and the wool store levels that
    /// set GameManager's wool caps. Both are kept in GameStats, as the character levels are.
    /// </summary>
    public class SheepManager : MonoBehaviour
    {
        public static SheepManager instance;

        public Sheep[] sheeps;

        // One table per sheep, in WoolType order; row i is level i.
        [SerializeField] private Sheep1[] sheepData;
        [SerializeField] private WoolStore woolStore;

        // The sheep page's entries, in WoolType order.
        [SerializeField] private Button[] upgradeButtons;

        // The design that unlocks each sheep, as in the shop.
        private static readonly string[] unlockDesigns = { "de_woolsocks", "de_fineeunderwear", "de_sfunderwear", "de_yfront" };

        private int[] woolStoreLevels = new int[4];

        private void Awake()
        {
            instance = this;
        }

        public void NewSaveGame()
        {
            for (int i = 0; i < sheeps.Length; i++)
            {
                SetSheepLevel(i, 0);
                UnlockLevel((WoolType)i, 0);
            }
        }

        public void SetupSheep()
        {
            for (int i = 0; i < sheeps.Length; i++)
            {
                SetSheepLevel(i, GameStats.GetInt("sheep_" + (WoolType)i));
                UnlockLevel((WoolType)i, GameStats.GetInt("woolstore_" + (WoolType)i));
            }
        }

        /// <summary>
        /// The wool sheep works from level 0; the others are bought with their first level and only
        /// show once owned.
        /// </summary>
        private void SetSheepLevel(int sheepId, int level)
        {
            sheeps[sheepId].level = level;
            GameStats.Set("sheep_" + (WoolType)sheepId, level);
            sheeps[sheepId].gameObject.SetActive(sheepId == 0 || level > 0);
        }

        public Sheep1Data GetSheepData(WoolType type, int level)
        {
            return sheepData[(int)type].dataArray[level];
        }

        public int GetSheepLevel(WoolType type)
        {
            return sheeps[(int)type].level;
        }

        public bool CanLevelUpSheep(WoolType type)
        {
            return GetSheepLevel(type) + 1 < sheepData[(int)type].dataArray.Length;
        }

        public int GetNextLevelPrice(WoolType type)
        {
            return sheepData[(int)type].dataArray[GetSheepLevel(type) + 1].Cost;
        }

        public bool CanAffordNextLevel(WoolType type)
        {
            return CanLevelUpSheep(type) && GameManager.Instance.HasCoins(GetNextLevelPrice(type));
        }

        public void BuyOrUpgrade(int sheepId)
        {
            WoolType type = (WoolType)sheepId;
            if (!CanLevelUpSheep(type) || !GameManager.Instance.SpendCoins(GetNextLevelPrice(type)))
            {
                return;
            }

            SetSheepLevel(sheepId, GetSheepLevel(type) + 1);
            AudioManager.instance.PlaySound(FxClips.Sheep_Bleat);

            switch (type)
            {
                case WoolType.FineWool:
                    AchievementManager.instance.UpdatedValues(AchievementValues.FineSheep, sheeps[sheepId].level);
                    break;
                case WoolType.SuperFineWool:
                    AchievementManager.instance.UpdatedValues(AchievementValues.SuperSheep, sheeps[sheepId].level);
                    break;
                case WoolType.Silk:
                    AchievementManager.instance.UpdatedValues(AchievementValues.SilkSheep, sheeps[sheepId].level);
                    break;
            }

            GameManager.Instance.SaveGame();
        }

        #region WOOL STORE
        public int GetUnlockedLevel(WoolType type)
        {
            return woolStoreLevels[(int)type];
        }

        /// <summary>
        /// Currency.Coins reads Price[0] and Currency.Buttons Price[1]; -1 where the level doesn't
        /// exist, 0 where it isn't sold in that currency.
        /// </summary>
        public int GetCostOfLevel(int level, Currency currency)
        {
            if (level >= woolStore.dataArray.Length)
            {
                return -1;
            }

            int cost = 0;
            int.TryParse(woolStore.dataArray[level].Price[currency == Currency.Buttons ? 1 : 0], out cost);
            return cost;
        }

        /// <summary>
        /// 0 past the last level, which the shop shows as "MAX".
        /// </summary>
        public int GetWoolCountForLevel(int level)
        {
            if (level >= woolStore.dataArray.Length)
            {
                return 0;
            }
            return woolStore.dataArray[level].Maxwool;
        }

        public void UnlockLevel(WoolType type, int level)
        {
            woolStoreLevels[(int)type] = level;
            GameStats.Set("woolstore_" + type, level);

            int max = GetWoolCountForLevel(level);
            switch (type)
            {
                case WoolType.Wool:
                    GameManager.Instance.MaxWool = max;
                    break;
                case WoolType.FineWool:
                    GameManager.Instance.MaxFineWool = max;
                    break;
                case WoolType.SuperFineWool:
                    GameManager.Instance.MaxSuperFineWool = max;
                    break;
                case WoolType.Silk:
                    GameManager.Instance.MaxSilkWool = max;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Fills the sheep page: each entry shows its sheep's level, wool and next price, and buys
        /// the next level while its design is unlocked.
        /// </summary>
        public void BuildSheepUpgradeScreen()
        {
            for (int i = 0; i < upgradeButtons.Length; i++)
            {
                int sheepId = i;
                WoolType type = (WoolType)i;
                InventoryUI ui = upgradeButtons[i].GetComponent<InventoryUI>();
                Sheep1Data data = GetSheepData(type, GetSheepLevel(type));

                ui.SetTitle(type + " sheep, level " + (GetSheepLevel(type) + 1));

                if (CanLevelUpSheep(type))
                {
                    ui.SetDescription(data.Woolamount + " wool every " + NumberDisplay.GetTimeFormat(data.Growtime, true));
                    ui.SetAction(GetSheepLevel(type) == 0 ? "PURCHASE" : "UPGRADE");
                    ui.SetCost(NumberDisplay.GetDisplay(GetNextLevelPrice(type)));
                    ui.SetCurrencyIconState(true);
                }
                else
                {
                    ui.SetDescription("MAX LEVEL!");
                    ui.SetAction(string.Empty);
                    ui.SetCost(string.Empty);
                    ui.SetCurrencyIconState(false);
                }

                upgradeButtons[i].interactable = CanAffordNextLevel(type);
                upgradeButtons[i].onClick.RemoveAllListeners();
                upgradeButtons[i].onClick.AddListener(() => { BuyOrUpgrade(sheepId); BuildSheepUpgradeScreen(); });

                ui.ChangLockState(GameManager.Instance.GetUserInterface().GetDesigner().IsUnlocked(unlockDesigns[i]));
            }
        }
    }
}

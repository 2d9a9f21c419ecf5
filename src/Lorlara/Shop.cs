/*
 * Drives the shop screen's tabs: boost items bought with buttons, sheep purchases and upgrades,
 * wool store level unlocks paid in coins or buttons, tap power upgrades, button and coin offers,
 * the double-coins offer and packs. ReloadShop is the central refresh. It runs on every enable and
 * after sheep, wool store and double-coin purchases, and it rebuilds listeners and texts from
 * GameManager and SheepManager state. Work that asks the IAP manager for prices or creates UI
 * objects, such as the boost list, runs only on the first reload, guarded by opened. ChangeTab
 * switches the visible tab panel and highlights the matching tab graphic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorlara {
    public class Shop : MonoBehaviour {

		[SerializeField] CharacterTab characterTab;
		[SerializeField] GameObject boostUIElement;
		[SerializeField] Transform boostContentHolder;

        [SerializeField] Button sheep1;
        [SerializeField] Button sheep2;
        [SerializeField] Button sheep3;
        [SerializeField] Button sheep4;

		[SerializeField] SheepManager sheep;

        [SerializeField] Button woolCoin;
        [SerializeField] Button fineCoin;
        [SerializeField] Button superFineCoin;
        [SerializeField] Button silkCoin;

        [SerializeField] Text woolCoinCost;
        [SerializeField] Text fineCoinCost;
        [SerializeField] Text superFineCoinCost;
        [SerializeField] Text silkCoinCost;

        [SerializeField] Text woolMessage;
        [SerializeField] Text fineMessage;
        [SerializeField] Text superFineMessage;
        [SerializeField] Text silkMessage;

        [SerializeField] Button woolButton;
        [SerializeField] Button fineButton;
        [SerializeField] Button superFineButton;
        [SerializeField] Button silkButton;

        [SerializeField] Text woolButtonCost;
        [SerializeField] Text fineButtonCost;
        [SerializeField] Text superFineButtonCost;
        [SerializeField] Text silkButtonCost;

        [SerializeField] GameObject woolLocked;
        [SerializeField] GameObject fineLocked;
        [SerializeField] GameObject superFineLocked;
        [SerializeField] GameObject silkLocked;

        [SerializeField] Text woolCount;
        [SerializeField] Text fineCount;
        [SerializeField] Text superFineCount;
        [SerializeField] Text silkCount;

        /// <summary>
        /// Entry i is priced from IAP buttons product i, and its fourth child holds the price Text.
        /// </summary>
        [SerializeField] GameObject[] buttonsPurchase;

        [SerializeField] GameObject[] highlights;

        /// <summary>
        /// tabColors[0] is the idle tab sprite and tabColors[1] the selected one.
        /// </summary>
        [SerializeField] Sprite[] tabColors;

        /// <summary>
        /// tabs and highlights share indices, as ChangeTab uses them: 0 sheep, 1 wool store, 2 tap
        /// power, 3 boosts.
        /// </summary>
        [SerializeField] Image[] tabs;

        [SerializeField] Text x2CoinPrice;

        [SerializeField] CoinPurchase[] coinPurchases;

        /// <summary>
        /// Set after the first ReloadShop so one-time setup does not repeat. Without it, each
        /// reload would instantiate the boost entries again, and Dictionary.Add would throw on the
        /// duplicate ids.
        /// </summary>
        private bool opened = false;

        [SerializeField] GameObject boostsTab;
        [SerializeField] GameObject sheepTab;
        [SerializeField] GameObject buttonsTab;
        [SerializeField] GameObject coinsTab;
        [SerializeField] GameObject packsTab;
        [SerializeField] GameObject woolStore;
        [SerializeField] GameObject tapPower;

        [SerializeField] Button tapPowerPurchase;
        [SerializeField] Text tapPowerUpCost;
        [SerializeField] Text multiplierToBuy;
        [SerializeField] Text curTapPower;

        [SerializeField] Text x2coinsDesc;

        [SerializeField] Transform packsHolder;

        public GameObject tabsRoot;

        [SerializeField] Button x2CoinsButton;

        /// <summary>
        /// This field is never read or assigned.
        /// </summary>
        private static UnityEngine.Events.UnityAction sy;



        /// <summary>
        /// Boost UI entries keyed by item id, used to refresh owned counts.
        /// </summary>
        private Dictionary<string, NewInventoryItem> boostUIItems = new Dictionary<string, NewInventoryItem>();

        [SerializeField] IapManager iap;

        void OnEnable() {
			ReloadShop();
        }

        private void Start() {

            // Listeners run in the order they were added, so the tap boost is bought before
            // RefreshTapPower reads the new values.
            tapPowerPurchase.onClick.AddListener(() => { GameManager.Instance.PurchaseNextTapBoost(); });
            tapPowerPurchase.onClick.AddListener(() => { RefreshTapPower(); });

        }

        /// <summary>
        /// Every panel is hidden and every tab graphic reset before one is turned on. Tabs 2, 3 and
        /// 4 have no tab graphic, so none stays highlighted. Values outside 0 to 6 fall to the
        /// default and show boosts.
        /// </summary>
        public void ChangeTab(int tab) {

            boostsTab.SetActive(false);
            sheepTab.SetActive(false);
            buttonsTab.SetActive(false);
            coinsTab.SetActive(false);
            packsTab.SetActive(false);
            woolStore.SetActive(false);
            tapPower.SetActive(false);

            HideTabGraphics();

            switch (tab) {
                case 0:
                default:
                    boostsTab.SetActive(true);
                    UpdateTabGraphics(3);
                    break;
                case 1:
                    sheepTab.SetActive(true);
                    UpdateTabGraphics(0);
                    break;
                case 2:
                    buttonsTab.SetActive(true);
                    break;
                case 3:
                    coinsTab.SetActive(true);
                    break;
                case 4:
                    packsTab.SetActive(true);
                    break;
                case 5:
                    woolStore.SetActive(true);
                    UpdateTabGraphics(1);
                    break;
                case 6:
                    tapPower.SetActive(true);
                    UpdateTabGraphics(2);
                    break;
            }

        }

        void HideTabGraphics() {
            for(int i = 0; i < tabs.Length; i++) {
                tabs[i].sprite = tabColors[0];
            }

            for (int i = 0; i < highlights.Length; i++) {
                highlights[i].SetActive(false);
            }
        }

        void UpdateTabGraphics(int id) {
            tabs[id].sprite = tabColors[1];
            highlights[id].SetActive(true);
        }

        public void ReloadShop() {

            // Once double coins is owned, the offer reads as active and cannot be bought again.
            if (GameManager.Instance.X2Coins) {
                x2coinsDesc.text = "ACTIVE!";
                x2CoinsButton.interactable = false;
            }



            // The timed pack also expires once TotalTimePlayed passes 4 * 60 * 60 = 14400, again
            // by being added to the purchased list.
            if (!GameManager.Instance.PurchasedPacks.Contains(0) && GameManager.Instance.TotalTimePlayed > 4 * 60 * 60) {
                Debug.Log("removing timed pack");
                GameManager.Instance.PurchasedPacks.Add(0);
            }

            // Child i of packsHolder stands for pack i, and bought packs are hidden.
            for (int i = 0; i < packsHolder.childCount; i++) {
                if (GameManager.Instance.PurchasedPacks.Contains(i))
                    packsHolder.GetChild(i).gameObject.SetActive(false);
            }


            if (!opened) {

                // The IAP manager reports an unavailable price as the string NULL, which disables
                // the offer.
                string priceDoubleCoins = iap.Get2xCoinsPrice();

                x2CoinPrice.text = priceDoubleCoins == "NULL" ? "Unavaliable" : priceDoubleCoins;

                if(priceDoubleCoins == "NULL") {
                    x2CoinsButton.interactable = false;
                }

                SetupButtons();

                //Setup UI for boosts.

                foreach (InventoryItem item in characterTab.items) {

                    // Each inventory item gets one UI entry whose click callback captures that
                    // item, buys or applies it, and then refreshes the owned counts.
                    NewInventoryItem inventoryItem = Instantiate(boostUIElement, boostContentHolder).GetComponent<Button>().GetComponent<NewInventoryItem>();
                    inventoryItem.Setup(item.title, item.time, item.speed, item.quality, item.price, item.sprite, () => {
                        BuyItem(item);
                        ReloadBoostOwnedAmount();
                    });

                    boostUIItems.Add(item.id, inventoryItem);

                }
            }

            opened = true;

            ReloadBoostOwnedAmount();

            // The last argument is the sheep index that BuyOrUpgrade receives.
            RefreshSheepUI(sheep1, WoolType.Wool, "WOOL SHEEP", 0);
			RefreshSheepUI(sheep2, WoolType.FineWool, "FINE WOOL SHEEP", 1);
			RefreshSheepUI(sheep3, WoolType.SuperFineWool, "SUPER FINE SHEEP", 2);
			RefreshSheepUI(sheep4, WoolType.Silk, "SILK SHEEP", 3);

            // Coin offers take a new price from the designer and recheck the button balance.
            foreach (CoinPurchase cp in coinPurchases) {
                cp.Reload();
            }

            RefreshWoolStoreUI(WoolType.Wool);
            RefreshWoolStoreUI(WoolType.FineWool);
            RefreshWoolStoreUI(WoolType.SuperFineWool);
            RefreshWoolStoreUI(WoolType.Silk);

            RefreshTapPower();
			
			
        }

        void ReloadBoostOwnedAmount() {
            foreach (KeyValuePair<string, NewInventoryItem> item in boostUIItems) {
                item.Value.UpdateOwnedAmount(characterTab.GetInventoryAmount(item.Key));
            }
        }

        /// <summary>
        /// Rebuilds one sheep card. While the sheep can still level, it shows the cost and action
        /// text; otherwise it shows MAX LEVEL. Its lock state comes from whether the design id tied
        /// to its wool type is unlocked in the designer.
        /// </summary>
        void RefreshSheepUI(Button sheepButton, WoolType wool, string sheepName, int sheepId) {

            InventoryUI ui = sheepButton.GetComponent<InventoryUI>();

            ui.SetTitle(sheepName);

            string designId = string.Empty;

            // A wool type not listed here leaves designId empty.
            switch (wool) {
                case WoolType.Wool:
                    designId = "de_woolsocks";
                    break;
                case WoolType.FineWool:
                    designId = "de_fineeunderwear";
                    break;
                case WoolType.SuperFineWool:
                    designId = "de_sfunderwear";
                    break;
                case WoolType.Silk:
                    designId = "de_yfront";
                    break;
            }

            if (sheep.CanLevelUpSheep(wool)) {

                ui.SetCurrencyIconState(true);
                ui.SetDescription(string.Empty);

                // Level 0 means the sheep is not owned yet, so the action reads PURCHASE.
                if(sheep.GetSheepLevel(wool) == 0) {
                    ui.SetAction("PURCHASE");
                } else {
                    ui.SetAction("UPGRADE");
                }

                ui.SetCost(NumberDisplay.GetDisplay(sheep.GetNextLevelPrice(wool)));
                sheepButton.interactable = GameManager.Instance.HasCoins(sheep.GetNextLevelPrice(wool));
            } else {
                ui.SetDescription("MAX LEVEL!");
                ui.SetCost(string.Empty);
                ui.SetAction(string.Empty);
                ui.SetCurrencyIconState(false);
                sheepButton.interactable = false;
            }

            // Listeners are cleared first because this runs on every reload; otherwise each reload
            // would stack another BuyOrUpgrade call onto one click.
            sheepButton.onClick.RemoveAllListeners();
            sheepButton.onClick.AddListener(() => { sheep.BuyOrUpgrade(sheepId); ReloadShop(); });


            bool unlocked = GameManager.Instance.GetUserInterface().GetDesigner().IsUnlocked(designId);

            ui.ChangLockState(unlocked);

        }



		void RefreshTapPower() {

			curTapPower.text = "X" + GameManager.Instance.GetTapBoost();
			multiplierToBuy.text = "X" + GameManager.Instance.GetNextTapBoost();
			tapPowerUpCost.text = NumberDisplay.GetDisplay(GameManager.Instance.GetNextTapBoostCost());

			// The non-short-circuit & calls both methods, and the result is true only when both
			// are.
			tapPowerPurchase.interactable = GameManager.Instance.HasUnlockedNextTapBoost() & GameManager.Instance.CanBuyNextTapBoost();

			if (!GameManager.Instance.HasUnlockedNextTapBoost()) {
				tapPowerUpCost.text = "LOCKED";
			}

		}

		/// <summary>
		/// A wool store level can be bought only while the sheep of that type is at a higher level
		/// than the store; otherwise the store shows as locked. Example: with sheep level 3 and
		/// store level 2, level 3 is offered, and the count text compares the wool counts for
		/// levels 2 and 3.
		/// </summary>
		void RefreshWoolStoreUI(WoolType type) {

			//upgrade to next
			int coinCost = sheep.GetCostOfLevel(sheep.GetUnlockedLevel(type) + 1, Currency.Coins);
			int buttonCost = sheep.GetCostOfLevel(sheep.GetUnlockedLevel(type) + 1, Currency.Buttons);

            int nextCount = sheep.GetWoolCountForLevel(sheep.GetUnlockedLevel(type) + 1);
            int currentCount = sheep.GetWoolCountForLevel(sheep.GetUnlockedLevel(type));

			if(sheep.GetSheepLevel(type) > sheep.GetUnlockedLevel(type)) {
				UpdateCost(type, coinCost, buttonCost, nextCount, currentCount);
				ChangeLockedState(type, false);
			} else {
				ChangeLockedState(type, true);
			}
			

		}

		void ChangeLockedState(WoolType type, bool state) {
			switch (type) {
				case WoolType.Wool:
					woolLocked.SetActive(state);
					break;
				case WoolType.FineWool:
					fineLocked.SetActive(state);
					break;
				case WoolType.SuperFineWool:
					superFineLocked.SetActive(state);
					break;
				case WoolType.Silk:
					silkLocked.SetActive(state);
					break;
			}
		}

		/// <summary>
		/// Selects the widgets for one wool type, then shows each currency option only when its
		/// cost is positive.
		/// </summary>
		void UpdateCost(WoolType type, int coinCost, int buttonCost, int count, int prevCount) {

			Button upgradeCoin = null;
			Button upgradeButton = null;

			Text costTextCoin = null;
			Text costTextButton = null;
            Text countText = null;

            Text message = null;

			switch (type) {
				case WoolType.Wool:
					upgradeCoin = woolCoin;
					upgradeButton = woolButton;
					countText = woolCount;
					costTextCoin = woolCoinCost;
					costTextButton = woolButtonCost;
					message = woolMessage;
					break;
				case WoolType.FineWool:
					upgradeCoin = fineCoin;
					upgradeButton = fineButton;
					countText = fineCount;
					costTextCoin = fineCoinCost;
					costTextButton = fineButtonCost;
					message = fineMessage;
					break;
				case WoolType.SuperFineWool:
					upgradeCoin = superFineCoin;
					upgradeButton = superFineButton;
					countText = superFineCount;
					costTextCoin = superFineCoinCost;
					costTextButton = superFineButtonCost;
					message = superFineMessage;
					break;
				case WoolType.Silk:
					upgradeCoin = silkCoin;
					upgradeButton = silkButton;
					countText = silkCount;
					costTextCoin = silkCoinCost;
					costTextButton = silkButtonCost;
					message = silkMessage;
					break;
			}

			if (message)
				message.gameObject.SetActive(false);

            // A next-level count of 0 or less shows MAX; otherwise the text reads, for example, 10
            // > 15.
            countText.text = count > 0 ? prevCount + " > " + count : "MAX";

            // Cleared because this runs on each reload and would otherwise stack listeners.
            upgradeCoin.onClick.RemoveAllListeners();
			upgradeButton.onClick.RemoveAllListeners();

			// The lambdas capture type and cost as they are now, and the next reload replaces
			// them.
			if (coinCost > 0) {
				upgradeCoin.gameObject.SetActive(true);
				upgradeCoin.onClick.AddListener(() => { UpgradeWoolStore(type, Currency.Coins, coinCost); });
				costTextCoin.text = NumberDisplay.GetDisplay(coinCost);
				upgradeCoin.interactable = GameManager.Instance.HasCoins(coinCost);
			} else {
				upgradeCoin.gameObject.SetActive(false);
			}

			if (buttonCost > 0) {
				upgradeButton.gameObject.SetActive(true);
				upgradeButton.onClick.AddListener(() => { UpgradeWoolStore(type, Currency.Buttons, buttonCost); });
				costTextButton.text = NumberDisplay.GetDisplay(buttonCost);
				upgradeButton.interactable = GameManager.Instance.HasButtons(buttonCost);
			} else {
				upgradeButton.gameObject.SetActive(false);
			}

			// A negative cost marks that no further upgrade exists, and that currency's button is
			// already hidden by the checks above.
			if ((coinCost < 0 || buttonCost < 0)) {
				message.gameObject.SetActive(true);
				message.text = "No Upgrades Available";
			}

		}

		/// <summary>
		/// Pays in the chosen currency and returns with no change when the balance is short. It
		/// then raises the store by one level, reloads the shop and refreshes the wool display.
		/// </summary>
		void UpgradeWoolStore(WoolType woolType, Currency currency, int cost) {

			if (currency == Currency.Coins) {
				if (GameManager.Instance.HasCoins(cost))
					GameManager.Instance.SpendCoins(cost);
				else
					return;
			}

			if (currency == Currency.Buttons) {
				if (GameManager.Instance.HasButtons(cost))
					GameManager.Instance.SpendButtons(cost);
				else
					return;
			}


			sheep.UnlockLevel(woolType, sheep.GetUnlockedLevel(woolType) + 1);
			ReloadShop();
			GameManager.Instance.GetUserInterface().RefreshWoolDisplay();
		}

		/// <summary>
		/// An owned item is applied to all characters at once when boosting is allowed. Otherwise
		/// one more is bought with buttons if enough are held and is applied immediately if
		/// boosting is now allowed. When boosting is not allowed, a bought item stays in the
		/// inventory.
		/// </summary>
		void BuyItem(InventoryItem item) {
			AudioManager.instance.PlaySound(FxClips.Click);

			if (characterTab.Inventory.Contains(item) && characterTab.CanBoost()) {
				characterTab.BoostAllCharacters(item);
				return;
			}

			if (GameManager.Instance.HasButtons(item.price)) {
				characterTab.AddItemToInventory(item.id);
				GameManager.Instance.SpendButtons(item.price);
				AudioManager.instance.PlaySound(FxClips.SaleComplete);
			}

			// Applies the item just bought; returning here skips ReloadBoostOwnedAmount, which the
			// UI callback runs anyway.
			if (characterTab.Inventory.Contains(item) && characterTab.CanBoost()) {
				characterTab.BoostAllCharacters(item);
				return;
			}
			ReloadBoostOwnedAmount();
		}

		public void PurchaseButtons(int buttonsAmount) {

			GameManager.Instance.AddButtons(buttonsAmount);

		}

		public void Buyx2Coins() {
			GameManager.Instance.BuyX2Coins();
			ReloadShop();
		}

		/// <summary>
		/// hide defaults to true, so passing false shows the tabs.
		/// </summary>
		public void HideAllTabs(bool hide = true) {
			tabsRoot.SetActive(!hide);
		}

        /// <summary>
        /// Runs only once, through the opened guard. Entry i takes the price of IAP buttons product
        /// i and is enabled only when a price comes back. Child index 3 of each entry must be the
        /// price Text.
        /// </summary>
        void SetupButtons() {

            for (int i = 0; i < buttonsPurchase.Length; i++) {

                string priceString;

                if (iap.GetButtonsPrice(i, out priceString)) {
                    buttonsPurchase[i].GetComponent<Button>().interactable = true;
                } else {
                    buttonsPurchase[i].GetComponent<Button>().interactable = false;
                }

                buttonsPurchase[i].transform.GetChild(3).GetComponent<Text>().text = priceString;
            }

        }

    }
}

/*
 * Runs a character panel: it shows the selected character's stats and level-up costs, lets the
 * player level characters up with coins or buttons, and manages a boost inventory.
 * SetupInventoryItems builds the boost catalogue and SetupCharacters loads the first character.
 * LoadCharacter is the single UI refresh that every action ends with. A boost adds to a
 * Character's running speed and quality totals at once, and a coroutine started on GameManager
 * takes the same amounts back after the boost's duration. Levels are stored in GameStats under
 * "character_" plus the character type. Owned boosts are saved and loaded as lists of ids.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Lorlara
{
    /// <summary>
    /// Unity component behind the character tab. It keeps the boost catalogue and the player's
    /// owned boosts, and it tracks which entry of characters the panel is showing.
    /// </summary>
    public class CharacterTab : MonoBehaviour
    {
        /// <summary>
        /// Catalogue of every boost, one entry per row of GameManager.Instance.Boosts, filled by
        /// SetupInventoryItems. Lookups by id or title search this list from the front.
        /// </summary>
        public List<InventoryItem> items = new List<InventoryItem>();
        /// <summary>
        /// Boosts the player owns. Entries are references to catalogue objects, so two copies of
        /// one boost appear as the same object twice. List.Remove therefore takes away exactly one
        /// copy.
        /// </summary>
        private List<InventoryItem> inventory = new List<InventoryItem>();
        /// <summary>
        /// Boost cap per character, used by CanBoost and BoostActiveCharacter. It matches the two
        /// slot images boost1 and boost2.
        /// </summary>
        [SerializeField]
        const int maxBoostsForCharacter = 2;
        [SerializeField]
        public Character[] characters;
        /// <summary>
        /// Character currently shown. It stays null until the first LoadCharacter call, and
        /// CanBoost and ReloadCharacter read it without a null check.
        /// </summary>
        Character activeCharacter;

        [SerializeField]
        Display displayToLevelUp;

        [SerializeField]
        Text characterName;
        [SerializeField]
        Text characterLevel;
        [SerializeField]
        Text characterNextLevel;
        [SerializeField]
        Image characterPortrait;
        [SerializeField]
        GameObject inventoryParent;
        [SerializeField]
        Transform inventoryContent;
        [SerializeField]
        GameObject inventoryUi;

        [SerializeField]
        Text speed;
        [SerializeField]
        Text nextSpeed;
        [SerializeField]
        Text quality;
        [SerializeField]
        Text nextQuality;

        [SerializeField]
        Button levelUpCoins;
        [SerializeField]
        Text levelUpCoinsText;

        [SerializeField]
        Button levelUpButtons;
        [SerializeField]
        Text levelUpButtonsText;

        [SerializeField]
        Text speedText;

        [SerializeField]
        GameObject boostParticleEffect;

        [SerializeField]
        Image boost1;
        [SerializeField]
        Image boost2;

        public Lorlara.UI.ImageLightPulse boostPrompt1;
        public Lorlara.UI.ImageLightPulse boostPrompt2;

        private Sprite defaultBoostSprite;

        /// <summary>
        /// While true, the next LoadCharacter call plays no select sound. It starts true so the
        /// initial load is silent, and BoostActiveCharacter sets it again so the reload after using
        /// a boost is silent too.
        /// </summary>
        private bool firstSelection = true;
        /// <summary>
        /// Cooldown flag for the select sound. AllowSoundAgain clears it and sets it back after one
        /// second.
        /// </summary>
        private bool allowSelectSoundToPlayer = true;
        /// <summary>
        /// Cached one-second wait, created in SetupCharacters. Until then AllowSoundAgain yields
        /// null, which waits only a single frame.
        /// </summary>
        private WaitForSeconds oneSecond;

        /// <summary>
        /// Returns the live list, not a copy, so changes a caller makes land in the saved
        /// inventory.
        /// </summary>
        public List<InventoryItem> Inventory
        {
            get { return inventory; }
        }
        /// <summary>
        /// Reads Speed of the character at index 4, truncated to int. The result depends on the
        /// order of the characters array set in the inspector.
        /// </summary>
        public int GetBrotherStock()
        {
            return (int)characters[4].Speed;
        }

        public Button GetUpgradeCoinButton()
        {
            return levelUpCoins;
        }

        public Button GetUpgradeButtonsButton()
        {
            return levelUpButtons;
        }

        /// <summary>
        /// Must run after SetupInventoryItems. LoadCharacter copies defaultBoostSprite into the
        /// boost slots, and that sprite is only captured there. The first load here plays no sound
        /// because firstSelection starts true.
        /// </summary>
        public void SetupCharacters()
        {
            oneSecond = new WaitForSeconds(1f);
            LoadCharacter(characters[0]);
            foreach (Character character in characters)
            {
                // Pushes each character's work rate, price increase and level to its Worker, so
                // every worker reflects its loaded level and not only the one shown.
                character.charcterInstane.UpdateWorkStats(character.Wps, character.PriceIncrease, character.level);
            }
        }
		/// <summary>
		/// Redraws the active character without a null check. The boost-expiry coroutine calls
		/// this, and it redraws whichever character is shown, not necessarily the one whose boost
		/// ended.
		/// </summary>
		public void ReloadCharacter()
		{
			LoadCharacter (activeCharacter);
		}


		/// <summary>
		/// Appends to items on every call, so a second call would duplicate every catalogue entry.
		/// Each boost row becomes one InventoryItem, copied field by field.
		/// </summary>
		public void SetupInventoryItems()
        {
            foreach (BoostsData boost in GameManager.Instance.Boosts.dataArray)
            {
                items.Add(new InventoryItem(boost.Title, boost.Id, boost.Speed, boost.Quality, boost.Timeofeffect, boost.Price));
            }
            // Captures the slot's starting icon before any boost icon replaces it. LoadCharacter
            // restores this sprite in both slots before drawing active boosts.
            defaultBoostSprite = boost1.transform.GetChild(0).GetComponent<Image>().sprite;
        }

        /// <summary>
        /// Rebuilds owned boosts from saved ids, keeping duplicates. For example, ["a","a","b"]
        /// yields two references to catalogue item "a" and one to "b". Ids with no catalogue match
        /// are skipped without an error. The list is appended to, not cleared first.
        /// </summary>
        public void LoadInventory(List<string> savedItems)
        {
            foreach(string savedItem in savedItems)
            {
                foreach(InventoryItem item in items)
                {
                    if (item.id == savedItem)
                        inventory.Add(item);
                }
            }
        }

        #region BOOSTS

        /// <summary>
        /// Counts owned copies with the given id by a linear scan; it returns 0 for an unknown id
        /// or an empty inventory.
        /// </summary>
        public int GetInventoryAmount(string id)
        {
            int amount = 0;
            foreach(InventoryItem item in inventory)
            {
                if (item.id == id)
                    amount++;
            }
            return amount;
        }

        /// <summary>
        /// Returns one id per owned copy, in inventory order, duplicates included, which is the
        /// shape LoadInventory reads back.
        /// </summary>
        public List<string> SaveInventory()
        {
            List<string> invIds = new List<string>();
            foreach (InventoryItem savedItem in inventory)
            {
                invIds.Add(savedItem.id);
            }
            return invIds;
        }

        /// <summary>
        /// Adds one reference for each catalogue entry whose id matches. An unknown id adds
        /// nothing.
        /// </summary>
        public void AddItemToInventory(string id)
        {
            foreach(InventoryItem item in items)
            {
                if (item.id == id)
                    inventory.Add(item);
            }
        }

        /// <summary>
        /// Rebuilds the inventory list UI from scratch each time it opens, then shows the panel.
        /// </summary>
        public void OpenInventory()
        {
            // Destroy to reset
            bool keptFirst = false;
            AudioManager.instance.PlaySound(FxClips.Click);
            // Every child except the first is destroyed. Unity's Destroy takes effect at the end
            // of the frame, so removing children while this loop walks them does not skip any.
            foreach (Transform child in inventoryContent)
            {
                if (keptFirst)
                {
                    Destroy(child.gameObject);
                    continue;
                }
                keptFirst = true;
            }
            if (inventory.Count > 0)
            {
                // One button per owned copy, so two copies of a boost give two separate buttons.
                // Each button's callback applies its item to whichever character is active when
                // clicked.
                foreach (InventoryItem item in inventory)
                {
                    Button itemButton = Instantiate(inventoryUi, inventoryContent).GetComponent<Button>();
                    itemButton.GetComponent<NewInventoryItem>().Setup(item.title, item.time, item.speed, item.quality, item.price, item.sprite, () => { BoostActiveCharacter(item); AudioManager.instance.PlaySound(FxClips.Click); });
                }
            }
            inventoryParent.SetActive(true);
        }

        /// <summary>
        /// Applies one boost to every character except the Brother type and consumes one copy for
        /// all of them. This path does not check maxBoostsForCharacter, so a character already at
        /// the cap still receives it.
        /// </summary>
        public void BoostAllCharacters(InventoryItem item)
        {
            // A stale reference, for example from a button whose item was already used, is
            // rejected here before any character changes.
            if (inventory.Contains(item) == false)
            {
                Debug.Log("Doesn't contain this item.");
                return;
            }
            Debug.Log("Boosting all characters.");
            foreach (Character character in characters)
            {
                if (character.characterType != CharacterType.Brother)
                {
                    character.Boost(item.title, item.speed, item.quality);
                    // The removal coroutine runs on GameManager, not on this component. A
                    // coroutine stops when its host object is disabled, so hosting it on
                    // GameManager keeps the boost expiring on time while this tab's object is
                    // inactive.
                    GameManager.Instance.StartCoroutine(Boost(character, item.title, item.speed, item.quality, new WaitForSeconds(item.time)));
                    GameManager.Instance.StartBoost(character.characterType, item.id, item.time);
                    // The particle effect is destroyed after the boost duration, so it lasts
                    // exactly as long as the boost.
                    Destroy(Instantiate(boostParticleEffect, character.charcterInstane.transform.position, Quaternion.identity), item.time);
                }
            }
            // List.Remove drops only the first matching reference, so one use costs one copy. The
            // save follows so the reduced inventory and the started boosts are persisted together.
            inventory.Remove(item);
            GameManager.Instance.SaveGame();
        }

        /// <summary>
        /// True while the active character holds fewer than 2 boosts. For example, with one active
        /// boost it returns true; with two it returns false.
        /// </summary>
        public bool CanBoost()
        {
            if (activeCharacter.activeBoosts.Count >= maxBoostsForCharacter)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Click handler built in OpenInventory. At the cap it returns without feedback and leaves
        /// the inventory panel open.
        /// </summary>
        private void BoostActiveCharacter(InventoryItem item)
        {
            if (activeCharacter.activeBoosts.Count >= maxBoostsForCharacter)
            {
                return;
            }
            // The panel is rebuilt so its buttons match the current inventory again.
            if (inventory.Contains(item) == false)
            {
                Debug.Log("Doesn't contain this item.");
                OpenInventory();
                return;
            }

            // Setting this before LoadCharacter below makes that refresh skip the select sound.
            firstSelection = true;
            activeCharacter.Boost(item.title, item.speed, item.quality);
            GameManager.Instance.StartCoroutine(Boost(activeCharacter, item.title, item.speed, item.quality, new WaitForSeconds(item.time)));
            // The copy is removed before LoadCharacter so the redraw and later saves see the
            // reduced inventory. The panel is hidden first, and the refresh then shows the new
            // boost icon in the next free slot.
            inventory.Remove(item);
            inventoryParent.SetActive(false);
            LoadCharacter(activeCharacter);
            Destroy(Instantiate(boostParticleEffect, activeCharacter.charcterInstane.transform.position, Quaternion.identity), item.time);
            GameManager.Instance.StartBoost(activeCharacter.characterType, item.id, item.time);

            GameManager.Instance.SaveGame();
        }

        /// <summary>
        /// Expiry side of a boost. After the wait it subtracts exactly the amounts that were added
        /// and drops one entry of the title from activeBoosts. It then redraws the shown character.
        /// </summary>
        private IEnumerator Boost(Character character, string boost, float speed, float quality, WaitForSeconds wait)
        {
            yield return wait;
            character.Boost(boost, speed, quality, true);
            ReloadCharacter();
        }
        #endregion

        /// <summary>
        /// Restores saved levels. The key string is built from the enum's name, the same key
        /// LevelUpCoins and LevelUpButtons write. SetLevel is used so onLevelChange listeners fire.
        /// </summary>
        public void LoadCharacterLevels()
        {
            foreach (Character character in characters)
            {
                if (GameStats.ContainsInt("character_" + character.characterType))
                {
                    character.SetLevel(GameStats.GetInt(("character_" + character.characterType)));
                    if (character.characterType == CharacterType.Brother)
                    {
                        // For the Brother type, Speed acts as a stack count and is handed to the
                        // level-up display as its stack size.
                        displayToLevelUp.SetStackSize((int)character.Speed);
                    }
                }
            }
        }

        /// <summary>
        /// Index into characters as ordered in the inspector; an out-of-range id throws.
        /// </summary>
        public void LoadCharacter(int id)
        {
            LoadCharacter(characters[id]);
        }
		/// <summary>
		/// Null-checked redraw that does nothing before the first character has been loaded.
		/// </summary>
		public void Refresh()
		{
			if (activeCharacter != null)
			{
				LoadCharacter (activeCharacter);
			}
		}


        /// <summary>
        /// Lets PlaySelectSound drop its very first call. Tracing from startup: the first
        /// LoadCharacter is silenced by firstSelection, the second reaches PlaySelectSound and is
        /// swallowed here, and the third is the first that can be heard.
        /// </summary>
        bool firstTimeCalled = true;
        /// <summary>
        /// Single refresh of the whole panel from the character's current level, boosts and the
        /// player's balances. Every action in this class ends by calling it.
        /// </summary>
        public void LoadCharacter(Character character)
        {
            // Compared before activeCharacter is overwritten. A switch to a different character
            // bypasses the sound cooldown, while reselecting the same one respects it.
            bool sameCharacter = (activeCharacter == character);
            activeCharacter = character;
            characterName.text = character.name.ToUpper();
            characterPortrait.sprite = character.portrait;
            characterLevel.text = character.level.ToString();
            // Next-level text is simply level + 1. At the top level the stat properties repeat the
            // current values instead of going past the table.
            characterNextLevel.text = (character.level + 1).ToString();
            speed.text = character.Speed.ToString();
            nextSpeed.text = character.NextSpeed.ToString();
            quality.text = character.Quality.ToString();
            nextQuality.text = character.NextQuality.ToString();
            levelUpCoinsText.text = NumberDisplay.GetDisplay(character.LevelUpCost);

            // The ten-level cost is summed in coins and converted to buttons for display.
            // LevelUpButtons charges the same converted amount.
            levelUpButtonsText.text = NumberDisplay.GetDisplay(GameManager.Instance.CoinstoButtons(character.LevelUp10TimesButtonsCost));

            foreach (Character c in characters)
            {
                c.selectionUI.SetActive(false);
            }
            character.selectionUI.SetActive(true);


            // Interactable reflects whether the player can afford the cost; the SetActive calls at
            // the end separately hide buttons the character can no longer use.
            levelUpCoins.interactable = GameManager.Instance.HasCoins(character.LevelUpCost);
            levelUpButtons.interactable = GameManager.Instance.HasButtons(GameManager.Instance.CoinstoButtons(character.LevelUp10TimesButtonsCost));

            // For the Brother type the speed stat is labelled as stock and also drives the
            // level-up display's stack size.
            if (character.characterType == CharacterType.Brother)
            {
                speedText.text = "STOCK";
                displayToLevelUp.SetStackSize((int)character.Speed);
            }
            else
            {
                speedText.text = "SPEED";
            }

            if (!firstSelection)
            {
                PlaySelectSound(character.selectSound, !sameCharacter);
            }
            firstSelection = false;

            // Both slots are reset to the default icon first, so an expired boost never leaves its
            // old icon behind.
            boost1.transform.GetChild(0).GetComponent<Image>().sprite = defaultBoostSprite;
            boost2.transform.GetChild(0).GetComponent<Image>().sprite = defaultBoostSprite;
            // The pulse prompt marks the next empty slot: slot 1 with no boosts, slot 2 with
            // exactly one, and neither at two.
            boostPrompt1.enabled = character.activeBoosts.Count == 0;
            boostPrompt2.enabled = character.activeBoosts.Count == 1;


            if (character.activeBoosts.Count > 0)
            {
                // activeBoosts holds boost titles, so icons are looked up by title in the
                // catalogue.
                boost1.transform.GetChild(0).GetComponent<Image>().sprite = GetBoostIcon(activeCharacter.activeBoosts[0]);
                if (character.activeBoosts.Count > 1)
                {
                    boost2.transform.GetChild(0).GetComponent<Image>().sprite = GetBoostIcon(activeCharacter.activeBoosts[1]);
                }
            }

            // Hidden at the table's end. LevelUpCost and LevelUp10TimesButtonsCost return 0 in
            // those cases, so the hidden buttons would otherwise show a zero price.
            levelUpCoins.gameObject.SetActive(activeCharacter.CanLevelUp());
            levelUpButtons.gameObject.SetActive(activeCharacter.CanLevelUpTenTimes());
        }

        /// <summary>
        /// Plays the select sound unless a cooldown is running. overideDelay lets a change of
        /// character through during the cooldown. Each play restarts the cooldown coroutine.
        /// </summary>
        void PlaySelectSound(FxClips selectSound, bool overideDelay)
        {
            if (firstTimeCalled)
            {
                firstTimeCalled = false;
                return;
            }
            if (allowSelectSoundToPlayer || overideDelay)
            {
                AudioManager.instance.PlaySound(selectSound, 0, .3f);
                StartCoroutine(AllowSoundAgain());
            }
        }

        /// <summary>
        /// Sound cooldown: the flag is false for one second after a play. The wait depends on
        /// oneSecond having been created in SetupCharacters.
        /// </summary>
        IEnumerator AllowSoundAgain()
        {
            allowSelectSoundToPlayer = false;
            yield return oneSecond;
            allowSelectSoundToPlayer = true;
        }

        /// <summary>
        /// Returns the sprite of the first catalogue item with this title. With no match it returns
        /// null, which leaves the slot image with no sprite.
        /// </summary>
        Sprite GetBoostIcon(string boostTitle)
        {
            foreach (InventoryItem item in items)
            {
                if (item.title == boostTitle)
                {
                    return item.sprite;
                }
            }
            return null;
        }

        /// <summary>
        /// Spends coins for a single level.
        /// </summary>
        public void LevelUpCoins()
        {
            // Cost is read before LevelUp, because LevelUpCost indexes by the current level; after
            // the increment it would return the next level's price.
            int cost = activeCharacter.LevelUpCost;

            if (GameManager.Instance.HasCoins(cost))
            {
                // Level up character.
                activeCharacter.LevelUp();
                // The worker is updated and the level persisted immediately, so the gameplay side
                // and the save both reflect the new level before the UI refresh.
                activeCharacter.charcterInstane.UpdateWorkStats(activeCharacter.Wps, activeCharacter.PriceIncrease, activeCharacter.level);
                GameStats.Set("character_" + activeCharacter.characterType.ToString(), activeCharacter.level);
                UpdateLevelAchievements();
                // Coins are taken before the UI refresh, so the interactable state it sets follows
                // the balance after spending.
                GameManager.Instance.SpendCoins(cost);
                LoadCharacter(activeCharacter);
            }
        }

        /// <summary>
        /// Same flow as LevelUpCoins for a ten-level jump. The coin total of the ten steps is
        /// converted to buttons, checked against the button balance and spent before the refresh.
        /// </summary>
        public void LevelUpButtons()
        {
            int cost = GameManager.Instance.CoinstoButtons(activeCharacter.LevelUp10TimesButtonsCost);

            if (GameManager.Instance.HasButtons(cost))
            {
                // Level up character.
                activeCharacter.LevelUp10Times();
                activeCharacter.charcterInstane.UpdateWorkStats(activeCharacter.Wps, activeCharacter.PriceIncrease, activeCharacter.level);
                GameStats.Set("character_" + activeCharacter.characterType.ToString(), activeCharacter.level);
                UpdateLevelAchievements();
                GameManager.Instance.SpendButtons(cost);
                LoadCharacter(activeCharacter);
            }
        }

        /// <summary>
        /// Reports the lowest level among all characters except the Brother type, starting from
        /// 1000. For example, levels 3, 7 and 5 report 3. If no such character exists, 1000 is
        /// reported.
        /// </summary>
        public void UpdateLevelAchievements()
        {
            int allCharactersMinLevel = 1000;
            for (int i = 0; i < characters.Length; i++)
            {
                if (characters[i].characterType == CharacterType.Brother)
                {
                    continue;
                }
                if (characters[i].level < allCharactersMinLevel)
                {
                    allCharactersMinLevel = characters[i].level;
                }
            }
            AchievementManager.instance.UpdatedValues(AchievementValues.TotalLevel, allCharactersMinLevel);
        }

        /// <summary>
        /// Restores a boost that was running when the game was saved, with its remaining time. It
        /// touches neither the inventory nor the save, and it does not redraw the panel.
        /// </summary>
        public void ForceBoostFromSave(CharacterType character, string boost, float timeLeft)
        {
            // Falls back to the first catalogue entry when the id is not found, and throws if the
            // catalogue is empty. When several entries share the id, the last one wins.
            InventoryItem selectedBoost = items[0];
            foreach (InventoryItem item in items)
            {
                if (item.id == boost)
                {
                    selectedBoost = item;
                }
            }

            foreach (Character c in characters)
            {
                if (c.characterType == character)
                {
                    // This restore path allows up to 3 active boosts per character; it uses its
                    // own literal, not maxBoostsForCharacter.
                    if (c.activeBoosts.Count >= 3)
                    {
                        return;
                    }
                    c.Boost(selectedBoost.title, selectedBoost.speed, selectedBoost.quality);
                    GameManager.Instance.StartCoroutine(Boost(c, selectedBoost.title, selectedBoost.speed, selectedBoost.quality, new WaitForSeconds(timeLeft)));

                    Destroy(Instantiate(boostParticleEffect, c.charcterInstane.transform.position, Quaternion.identity), timeLeft);

                    // Re-registers the boost with GameManager using the remaining time, so a later
                    // save records the shortened duration.
                    GameManager.Instance.StartBoost(c.characterType, selectedBoost.id, timeLeft);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Inspector-editable record for one character. It holds per-level stat tables, the sums of
    /// active boost bonuses and the Worker it drives. Only the table matching characterType is
    /// read; the others can stay empty.
    /// </summary>
    [Serializable]
    public class Character : System.Object
    {
        public string name;
        public int level = 1;
        public CharacterType characterType;
        public Sprite portrait;
        public Worker charcterInstane;
        public FxClips selectSound;
        public FxClips levelupSound;
        /// <summary>
        /// Running total of speed from all active boosts; Boost adds to it and subtracts from it.
        /// </summary>
        public float speedBoost;
        /// <summary>
        /// Running total of quality from all active boosts, kept the same way as speedBoost.
        /// </summary>
        public float qualityBoost;
        /// <summary>
        /// Selection highlight. LoadCharacter turns off every character's highlight and then turns
        /// this one on.
        /// </summary>
        public GameObject selectionUI;

        // Data
        public Grandpa grandpaData;
        public Dad dadData;
        public Grandma grandmaData;
        public MC mcData;
        public Mum mumData;
        public Brother brotherData;
        /// <summary>
        /// Titles of active boosts, one entry per application, so the same boost can appear twice.
        /// The count drives the slot cap.
        /// </summary>
        public List<string> activeBoosts = new List<string>();

        // Callback
        public OnLevelChange onLevelChange;


        /// <summary>
        /// Applies or removes a boost's bonuses symmetrically. For example, two boosts of speed 0.5
        /// give speedBoost 1.0, and removing one gives 0.5. The Worker receives the current Wps
        /// along with the new totals either way.
        /// </summary>
        public void Boost(string name, float speed, float quality, bool remove = false)
        {
            // Working
            if (remove)
            {
                speedBoost -= speed;
                qualityBoost -= quality;
                // Removes only the first matching title, so one of two identical boosts expiring
                // leaves the other listed.
                activeBoosts.Remove(name);
                charcterInstane.UpdateBoostAmounts(Wps, speedBoost, qualityBoost);
            }
            else
            {
                speedBoost += speed;
                qualityBoost += quality;
                activeBoosts.Add(name);
                charcterInstane.UpdateBoostAmounts(Wps, speedBoost, qualityBoost);
            }
        }

        /// <summary>
        /// Sets the level without a range check against the stat tables, then notifies listeners.
        /// An out-of-range saved level only fails later, when a stat property indexes the table.
        /// </summary>
        public void SetLevel(int newLevel)
        {
            level = newLevel;
            if (onLevelChange != null)
            {
                onLevelChange();
            }
        }

        /// <summary>
        /// Price of the next single level, taken from the current level's row. For example, at
        /// level 4 it reads row 4's Cost. At the top level it returns 0.
        /// </summary>
        public int LevelUpCost
        {
            get
            {
                if (CanLevelUp() == false)
                    return 0;
                switch (characterType)
                {
                    case CharacterType.Granddad:

                        return grandpaData.dataArray[(level)].Cost;
                    case CharacterType.Dad:
                        return dadData.dataArray[(level)].Cost;

                    case CharacterType.Grandma:

                        return grandmaData.dataArray[(level)].Cost;

                    case CharacterType.MC:

                        return mcData.dataArray[(level)].Cost;

                    case CharacterType.Mum:

                        return mumData.dataArray[(level)].Cost;

                    case CharacterType.Brother:

                        return brotherData.dataArray[(level)].Cost;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Coin total for ten levels: the Cost of rows level through level+9. For example, at level
        /// 5 it sums rows 5 to 14. CanLevelUpTenTimes keeps level+9 inside the table.
        /// </summary>
        public int LevelUp10TimesButtonsCost
        {
            get
            {
                if (CanLevelUpTenTimes() == false)
                    return 0;
                switch (characterType)
                {
                    case CharacterType.Granddad:
                        int grandpaCost = grandpaData.dataArray[(level)].Cost;
                        grandpaCost += grandpaData.dataArray[(level + 1)].Cost;
                        grandpaCost += grandpaData.dataArray[(level + 2)].Cost;
                        grandpaCost += grandpaData.dataArray[(level + 3)].Cost;
                        grandpaCost += grandpaData.dataArray[(level + 4)].Cost;
                        grandpaCost += grandpaData.dataArray[(level + 5)].Cost;
                        grandpaCost += grandpaData.dataArray[(level + 6)].Cost;
                        grandpaCost += grandpaData.dataArray[(level + 7)].Cost;
                        grandpaCost += grandpaData.dataArray[(level + 8)].Cost;
                        grandpaCost += grandpaData.dataArray[(level + 9)].Cost;

                        return grandpaCost;
                    case CharacterType.Dad:
                        int dadCost = dadData.dataArray[(level)].Cost;
                        dadCost += dadData.dataArray[(level + 1)].Cost;
                        dadCost += dadData.dataArray[(level + 2)].Cost;
                        dadCost += dadData.dataArray[(level + 3)].Cost;
                        dadCost += dadData.dataArray[(level + 4)].Cost;
                        dadCost += dadData.dataArray[(level + 5)].Cost;
                        dadCost += dadData.dataArray[(level + 6)].Cost;
                        dadCost += dadData.dataArray[(level + 7)].Cost;
                        dadCost += dadData.dataArray[(level + 8)].Cost;
                        dadCost += dadData.dataArray[(level + 9)].Cost;

                        return dadCost;

                    case CharacterType.Grandma:
                        int grandmaCost = grandmaData.dataArray[(level)].Cost;
                        grandmaCost += grandmaData.dataArray[(level + 1)].Cost;
                        grandmaCost += grandmaData.dataArray[(level + 2)].Cost;
                        grandmaCost += grandmaData.dataArray[(level + 3)].Cost;
                        grandmaCost += grandmaData.dataArray[(level + 4)].Cost;
                        grandmaCost += grandmaData.dataArray[(level + 5)].Cost;
                        grandmaCost += grandmaData.dataArray[(level + 6)].Cost;
                        grandmaCost += grandmaData.dataArray[(level + 7)].Cost;
                        grandmaCost += grandmaData.dataArray[(level + 8)].Cost;
                        grandmaCost += grandmaData.dataArray[(level + 9)].Cost;

                        return grandmaCost;

                    case CharacterType.MC:
                        int mcCost = mcData.dataArray[(level)].Cost;
                        mcCost += mcData.dataArray[(level + 1)].Cost;
                        mcCost += mcData.dataArray[(level + 2)].Cost;
                        mcCost += mcData.dataArray[(level + 3)].Cost;
                        mcCost += mcData.dataArray[(level + 4)].Cost;
                        mcCost += mcData.dataArray[(level + 5)].Cost;
                        mcCost += mcData.dataArray[(level + 6)].Cost;
                        mcCost += mcData.dataArray[(level + 7)].Cost;
                        mcCost += mcData.dataArray[(level + 8)].Cost;
                        mcCost += mcData.dataArray[(level + 9)].Cost;

                        return mcCost;

                    case CharacterType.Mum:
                        int mumCost = mumData.dataArray[(level)].Cost;
                        mumCost += mumData.dataArray[(level + 1)].Cost;
                        mumCost += mumData.dataArray[(level + 2)].Cost;
                        mumCost += mumData.dataArray[(level + 3)].Cost;
                        mumCost += mumData.dataArray[(level + 4)].Cost;
                        mumCost += mumData.dataArray[(level + 5)].Cost;
                        mumCost += mumData.dataArray[(level + 6)].Cost;
                        mumCost += mumData.dataArray[(level + 7)].Cost;
                        mumCost += mumData.dataArray[(level + 8)].Cost;
                        mumCost += mumData.dataArray[(level + 9)].Cost;

                        return mumCost;

                    case CharacterType.Brother:
                        int brotherCost = brotherData.dataArray[(level)].Cost;
                        brotherCost += brotherData.dataArray[(level + 1)].Cost;
                        brotherCost += brotherData.dataArray[(level + 2)].Cost;
                        brotherCost += brotherData.dataArray[(level + 3)].Cost;
                        brotherCost += brotherData.dataArray[(level + 4)].Cost;
                        brotherCost += brotherData.dataArray[(level + 5)].Cost;
                        brotherCost += brotherData.dataArray[(level + 6)].Cost;
                        brotherCost += brotherData.dataArray[(level + 7)].Cost;
                        brotherCost += brotherData.dataArray[(level + 8)].Cost;
                        brotherCost += brotherData.dataArray[(level + 9)].Cost;

                        return brotherCost;

                    default:
                        return 0;
                }
            }
        }


        /// <summary>
        /// Current-level speed. The row value passes through an int cast, so any fractional part is
        /// dropped before it is returned as float.
        /// </summary>
        public float Speed
        {
            get
            {
                switch (characterType)
                {
                    case CharacterType.Granddad:

                        return (int)grandpaData.dataArray[(level)].Speed;

                    case CharacterType.Dad:
                        return (int)dadData.dataArray[(level)].Speed;

                    case CharacterType.Grandma:

                        return (int)grandmaData.dataArray[(level)].Speed;

                    case CharacterType.MC:

                        return (int)mcData.dataArray[(level)].Speed;

                    case CharacterType.Mum:

                        return (int)mumData.dataArray[(level)].Speed;

                    case CharacterType.Brother:

                        return (int)brotherData.dataArray[(level)].Speed;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Speed at the next level, without the int cast that Speed applies. At the top level it
        /// repeats the current row.
        /// </summary>
        public float NextSpeed
        {
            get
            {
                switch (characterType)
                {
                    case CharacterType.Granddad:
                        // At the top of the table the current value is shown again; the cap is
                        // Length-1, as CanLevelUp uses.
                        if (level >= grandpaData.dataArray.Length-1)
                        {
                            return grandpaData.dataArray[level].Speed;
                        }
                        return grandpaData.dataArray[(level+1)].Speed;

                    case CharacterType.Dad:
                        if (level >= dadData.dataArray.Length - 1)
                        {
                            return dadData.dataArray[level].Speed;
                        }
                        return dadData.dataArray[(level + 1)].Speed;

                    case CharacterType.Grandma:
                        if (level >= grandmaData.dataArray.Length - 1)
                        {
                            return grandmaData.dataArray[level].Speed;
                        }
                        return grandmaData.dataArray[(level + 1)].Speed;

                    case CharacterType.MC:
                        if (level >= mcData.dataArray.Length - 1)
                        {
                            return mcData.dataArray[level].Speed;
                        }
                        return mcData.dataArray[(level + 1)].Speed;

                    case CharacterType.Mum:
                        if (level >= mumData.dataArray.Length - 1)
                        {
                            return mumData.dataArray[level].Speed;
                        }
                        return mumData.dataArray[(level + 1)].Speed;

                    case CharacterType.Brother:
                        if (level >= brotherData.dataArray.Length - 1)
                        {
                            return brotherData.dataArray[level].Speed;
                        }
                        return brotherData.dataArray[(level + 1)].Speed;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Current-level quality, truncated through an int cast in the same way as Speed.
        /// </summary>
        public float Quality
        {
            get
            {
                switch (characterType)
                {
                    case CharacterType.Granddad:

                        return (int)grandpaData.dataArray[(level)].Quality;

                    case CharacterType.Dad:
                        return (int)dadData.dataArray[(level)].Quality;

                    case CharacterType.Grandma:

                        return (int)grandmaData.dataArray[(level)].Quality;

                    case CharacterType.MC:

                        return (int)mcData.dataArray[(level)].Quality;

                    case CharacterType.Mum:

                        return (int)mumData.dataArray[(level)].Quality;

                    case CharacterType.Brother:

                        return (int)brotherData.dataArray[(level)].Quality;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Quality at the next level, untruncated. At the top level it falls back to the current
        /// row, like NextSpeed.
        /// </summary>
        public float NextQuality
        {
            get
            {
                switch (characterType)
                {
                    case CharacterType.Granddad:
                        if (level >= grandpaData.dataArray.Length - 1)
                        {
                            return grandpaData.dataArray[level].Quality;
                        }
                        return grandpaData.dataArray[(level + 1)].Quality;

                    case CharacterType.Dad:
                        if (level >= dadData.dataArray.Length - 1)
                        {
                            return dadData.dataArray[level].Quality;
                        }
                        return dadData.dataArray[(level + 1)].Quality;

                    case CharacterType.Grandma:
                        if (level >= grandmaData.dataArray.Length - 1)
                        {
                            return grandmaData.dataArray[level].Quality;
                        }
                        return grandmaData.dataArray[(level + 1)].Quality;

                    case CharacterType.MC:
                        if (level >= mcData.dataArray.Length - 1)
                        {
                            return mcData.dataArray[level].Quality;
                        }
                        return mcData.dataArray[(level + 1)].Quality;

                    case CharacterType.Mum:
                        if (level >= mumData.dataArray.Length - 1)
                        {
                            return mumData.dataArray[level].Quality;
                        }
                        return mumData.dataArray[(level + 1)].Quality;

                    case CharacterType.Brother:
                        if (level >= brotherData.dataArray.Length - 1)
                        {
                            return brotherData.dataArray[level].Quality;
                        }
                        return brotherData.dataArray[(level + 1)].Quality;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Current-level price increase, truncated through an int cast. SetupCharacters and the
        /// level-up paths pass it to the Worker.
        /// </summary>
        public float PriceIncrease
        {
            get
            {
                switch (characterType)
                {
                    case CharacterType.Granddad:

                        return (int)grandpaData.dataArray[(level)].Priceincrease;

                    case CharacterType.Dad:
                        return (int)dadData.dataArray[(level)].Priceincrease;

                    case CharacterType.Grandma:

                        return (int)grandmaData.dataArray[(level)].Priceincrease;

                    case CharacterType.MC:

                        return (int)mcData.dataArray[(level)].Priceincrease;

                    case CharacterType.Mum:

                        return (int)mumData.dataArray[(level)].Priceincrease;

                    case CharacterType.Brother:

                        return (int)brotherData.dataArray[(level)].Priceincrease;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Current-level work rate, truncated through an int cast. It is sent to the Worker on
        /// level changes and on every boost change.
        /// </summary>
        public float Wps
        {
            get
            {
                switch (characterType)
                {
                    case CharacterType.Granddad:

                        return (int)grandpaData.dataArray[(level)].Workerpersecond;

                    case CharacterType.Dad:
                        return (int)dadData.dataArray[(level)].Workerpersecond;

                    case CharacterType.Grandma:

                        return (int)grandmaData.dataArray[(level)].Workerpersecond;

                    case CharacterType.MC:

                        return (int)mcData.dataArray[(level)].Workerpersecond;

                    case CharacterType.Mum:

                        return (int)mumData.dataArray[(level)].Workerpersecond;

                    case CharacterType.Brother:

                        return (int)brotherData.dataArray[(level)].Workerpersecond;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// The highest reachable level is Length-1, so row level+1 always exists while this is
        /// true. For example, with 20 rows, level 18 can advance and level 19 is the top.
        /// </summary>
        public bool CanLevelUp()
        {
            switch (characterType)
            {
                case CharacterType.Granddad:
                    return (level < (grandpaData.dataArray.Length - 1));

                case CharacterType.Dad:
                    return (level < (dadData.dataArray.Length - 1));

                case CharacterType.Grandma:
                    return (level < (grandmaData.dataArray.Length - 1));

                case CharacterType.MC:
                    return (level < (mcData.dataArray.Length - 1));

                case CharacterType.Mum:
                    return (level < (mumData.dataArray.Length - 1));

                case CharacterType.Brother:
                    return (level < (brotherData.dataArray.Length - 1));

                default:
                    return false;
            }
        }

        /// <summary>
        /// Requires level &lt; Length-11, so after ten levels the result is at most Length-2. For
        /// example, with 30 rows, level 18 may jump to 28, but level 19 may not jump.
        /// </summary>
        public bool CanLevelUpTenTimes()
        {
            switch (characterType)
            {
                case CharacterType.Granddad:
                    return (level < (grandpaData.dataArray.Length - 11));

                case CharacterType.Dad:
                    return (level < (dadData.dataArray.Length - 11));

                case CharacterType.Grandma:
                    return (level < (grandmaData.dataArray.Length - 11));

                case CharacterType.MC:
                    return (level < (mcData.dataArray.Length - 11));

                case CharacterType.Mum:
                    return (level < (mumData.dataArray.Length - 11));

                case CharacterType.Brother:
                    return (level < (brotherData.dataArray.Length - 11));

                default:
                    return false;
            }
        }

        /// <summary>
        /// Guarded single increment. It plays the level-up sound and notifies listeners; callers
        /// still push stats to the Worker themselves.
        /// </summary>
        public void LevelUp()
        {
            if (CanLevelUp() == false)
                return;
            level++;
            AudioManager.instance.PlaySound(levelupSound, 0, .3f);

            if (onLevelChange != null)
            {
                onLevelChange();
            }
        }

        /// <summary>
        /// Adds 10 in one step, not ten separate level-ups, so the sound plays once and listeners
        /// are notified once.
        /// </summary>
        public void LevelUp10Times()
        {
            if (CanLevelUpTenTimes() == false)
                return;
            level += 10;
            AudioManager.instance.PlaySound(levelupSound, 0, .3f);

            if (onLevelChange != null)
            {
                onLevelChange();
            }
        }
    }

    /// <summary>
    /// Declares no fields; it has only a public parameterless constructor.
    /// </summary>
    public class CharacterSaveData
    {
        public CharacterSaveData() { }
    }
}

/*
 * Wraps one design row from the settings data with its runtime state: locked or unlocked,
 * researching, researched and sales level. Every constructed Design adds itself to a static list,
 * which serves title lookups, id lookups and save-data collection. The unlock rule is a GameStats
 * key plus a required count. CheckForUnlock either unlocks the design, which grants XP, or sends a
 * "produce N more" message to the attached DesignUI. UI calls are skipped while no DesignUI is
 * attached, so AttachUi is what first syncs the card with state loaded earlier. Sold updates sales
 * stats and recomputes the level from units sold.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Lorlara {
    public class Design {
        private DesignsData data;
        private Sprite sprite;
        private DesignUI ui;
        private string rangeId; //corrosponds with WoolType.
        private WoolType woolType;

        /// <summary>
        /// Nothing in this class removes entries, so the list grows with every construction and
        /// lookups return the earliest match for an id.
        /// </summary>
        private static List<Design> allDesigns = new List<Design>();

        /// <summary>
        /// An empty condition means CheckForUnlock unlocks the design on its first call.
        /// </summary>
        private string unlockCondition = string.Empty;
        private int unlockConditionValue;
        private int level;

        /// <summary>
        /// GetDesignSaveData writes the current flags into this one object and returns it, rather
        /// than building a new object each time.
        /// </summary>
        private DesignSaveData saveData = new DesignSaveData();

        private bool unlocked;
        private bool researching;
        private bool researched;

        public Design(DesignsData data) {
            this.data = data;
            // Used as the GameStats key that Sold increments, one counter per range index.
            rangeId = "range_" + data.Range;
            // The same integer range index also picks the entry in designRanges and in DesignUI's
            // woolIcons.
            woolType = (WoolType)data.Range;
            // The design id doubles as the Resources path; a missing sprite only logs a warning
            // and Icon stays null.
            sprite = Resources.Load<Sprite>(data.Id);

            if (!sprite) {
                Debug.LogWarning("Sprite is null on design " + data.Title);
            }

            // Expects [statKey, count]; for example ["de_x","5"] gives condition "de_x" and value
            // 5. With fewer than two entries or a non-integer count the condition stays empty, so
            // the design unlocks at the first check.
            if (data.Unlockconditions.Length >= 2) {
                int requiredCount = 0;
                if (int.TryParse(data.Unlockconditions[1], out requiredCount)) {
                    unlockCondition = data.Unlockconditions[0];
                    unlockConditionValue = requiredCount;
                }

            }

            // The id lets Designer.BuildDesignList match loaded save entries back to this design.
            saveData.id = data.Id;

			allDesigns.Add(this);
        }
        public string Title {
            get { return data.Title; }
        }

        public string Id {
            get { return data.Id; }
        }

        public Sprite Icon {
            get { return sprite; }
        }

        public DesignUI Ui {
            get { return ui; }
        }

        public string RangeId {
            get { return rangeId; }
        }

        public int ResearchCost {
            get { return data.Researchcost; }
        }

        public int WoolCost {
            get { return data.Woolcost; }
        }

        public int SellingPrice {
            get { return data.Sellprice; }
        }

        public bool Unlocked {
            get { return unlocked; }
        }

        public bool Researching {
            get { return researching; }
        }

        public bool Researched {
            get { return researched; }
        }

        public int rangeIndex {
            get {
                return data.Range;
            }
        }

        public WoolType WoolType {
            get { return woolType; }
        }

        public int Level {
            get { return level; }
        }

        public void AttachUi(DesignUI ui) {

            // The level is reloaded from the "level_<id>" stat, defaulting to 0, before the card
            // is shown.
            level = GameStats.ContainsInt("level_" + this.Id) ? GameStats.GetInt("level_" + this.Id) : 0;

            this.ui = ui;

            // A locked design keeps the locked look set by SetupDesign; only unlocked or
            // researched designs switch the card's view.
            if (unlocked && !researched) {
                ui.Unlock();
            } else if (researched) {
                ui.ResearchedItem();
            }

            ui.UpdateInfo();
        }

        public void CheckForUnlock() {
            if (unlocked) {
                return;
            }

            // With no condition it unlocks at once.
            if (string.IsNullOrEmpty(unlockCondition)) {
                Unlock();
                return;
            }

            // Example: the stat is 3 and the required value is 5, giving "PRODUCE 2 MORE " plus
            // the title of the design whose id is the stat key. An "s" is appended unless the text
            // already ends in one, and DesignUI then uppercases it and adds "!".
            if (GameStats.ContainsInt(unlockCondition)) {
                int currentCount = GameStats.GetInt(unlockCondition);

                if (currentCount >= unlockConditionValue) {
                    Debug.Log("Unlocking: " + this.Title);
                    // The new-item popup appears only here; designs with no condition unlock
                    // without it.
                    CallNewItem.instance.Call(Icon);
                    Unlock();
                } else if (ui) {
                    string lockText = "PRODUCE " + (unlockConditionValue - currentCount) + " MORE " + DesignTitle(unlockCondition);
                    if (lockText[lockText.Length - 1] != 's') {
                        lockText = lockText + "s";
                    }

                    ui.UpdateLockReason(lockText);
                }
            } else {
                if (ui) {
                    string lockText = "PRODUCE " + unlockConditionValue + " MORE " + DesignTitle(unlockCondition);
                    if (lockText[lockText.Length - 1] != 's') {
                        lockText = lockText + "s";
                    }

                    ui.UpdateLockReason(lockText);
                }
            }

        }

        /// <summary>
        /// Unlock does not check the unlocked flag, so each direct call adds Unlockxp again;
        /// through CheckForUnlock, the early return limits it to once per design.
        /// </summary>
        public void Unlock() {
            unlocked = true;

            if (ui) {
                ui.Unlock();
            }

            // Add xp
            GameManager.Instance.AddXp(data.Unlockxp);
        }

        /// <summary>
        /// Actually its just started researching, not that its finished!
        /// </summary>
        public void StartResearch() {
            // A locked design still enters research; the state is only logged.
            if (!unlocked) {
                Debug.LogWarning("Researching a locked design: " + this.Title);
            }

            researching = true;
        }

        public void CompleteResearch() {
            // Designer.BuildDesignList also calls this when loading designs that have a
            // "researched_" stat, so loading grants Researchxp and saves the game as well.
            researched = true;
            researching = false;

            if (ui) {
                ui.ResearchedItem();
            }

            // Add xp
            GameManager.Instance.AddXp(data.Researchxp);

            // Save Game
            GameManager.Instance.SaveGame();
        }

        /// <summary>
        /// Example: with DesignsPerLevel 10, the 25th sale gives level 25/10 = 2, and the
        /// notification shows 3 because the displayed level is one-based. DesignsPerLevel must be
        /// nonzero or the integer division throws.
        /// </summary>
        public void Sold() {
            GameManager.Instance.AddXp(data.Sellxp);

            GameStats.Increment(data.Id, 1);
            GameStats.Increment(rangeId, 1);

            // The stored level is reread here, so the check compares against the saved stat rather
            // than a value cached earlier.
            level = GameStats.ContainsInt("level_" + this.Id) ? GameStats.GetInt("level_" + this.Id) : 0;

            int unitsSold = GameStats.GetInt(data.Id);

            int levelFromUnitsSold = unitsSold / GameManager.Instance.Settings.DesignsPerLevel;

            // Level up!
            if (levelFromUnitsSold != level) {

                NotificationsManager.instance.CallNotification(sprite, "Design leveled up to " + (levelFromUnitsSold + 1) + "!");
                AudioManager.instance.PlaySound(FxClips.LevelUp_Item);

                level = levelFromUnitsSold;
                GameStats.Set("level_" + this.Id, level);
            }
        }

        /// <summary>
        /// Research and any value not listed return Researchtaps; the five production stations
        /// share Stationtaps; None logs an error and returns 0.
        /// </summary>
        public int TapsNeeded(StationType stationType) {
            switch (stationType) {
                case StationType.Research:
                default:
                    return data.Researchtaps;
                case StationType.Spin:
                case StationType.Dye:
                case StationType.Knit:
                case StationType.QA:
                case StationType.Prepare:
                    return data.Stationtaps;
                case StationType.Sell:
                    return 1;
                case StationType.None:
                    Debug.LogError("Unknown Station: " + stationType);
                    return 0;
            }
        }

        /// <summary>
        /// Example: Stationtaps 3 gives 12.
        /// </summary>
        public int ProductionTapsNeeded() {
            return data.Stationtaps * 4;
        }


        /// <summary>
        /// A linear search over every constructed design; a key that matches no design id is
        /// returned as is, so the lock message shows the raw stat key.
        /// </summary>
        private string DesignTitle(string id) {
            for (int i = 0; i < allDesigns.Count; i++) {
                if (allDesigns[i].data.Id == id) {
                    return allDesigns[i].data.Title;
                }
            }

            return id;
        }

        /// <summary>
        /// The loaded object replaces saveData, so later GetDesignSaveData calls write into and
        /// return that same instance.
        /// </summary>
        public void LoadDesignData(DesignSaveData data) {
            saveData = data;

            unlocked = data.unlocked;
            researching = data.researching;
            researched = data.researched;
        }

        /// <summary>
        /// The entries follow construction order, one per Design ever created.
        /// </summary>
        public static List<DesignSaveData> GetAllSaveData() {
            List<DesignSaveData> saveData = new List<DesignSaveData>();

            for (int i = 0; i < allDesigns.Count; i++) {
                saveData.Add(allDesigns[i].GetDesignSaveData());
            }

            return saveData;
        }

        public DesignSaveData GetDesignSaveData() {
            saveData.unlocked = unlocked;
            saveData.researching = researching;
            saveData.researched = researched;

            return saveData;
        }

        /// <summary>
        /// Returns the first match, or logs an error and returns null.
        /// </summary>
        public static Design GetDesignFromId(string id) {
            for (int i = 0; i < allDesigns.Count; i++) {
                if (allDesigns[i].Id == id) {
                    return allDesigns[i];
                }
            }

            Debug.LogError("No design with id: " + id);

            return null;
        }


        /// <summary>
        /// A fixed id-to-colour table; any id not listed gets white.
        /// </summary>
        public Color MainColor {
            get {
                switch (Id) {
                    case "de_cherryblossomcostume":
                    case "de_sfhat":
                    case "de_sfhoodie":
                    case "de_sfmittens":
                    case "de_sfsuit":
                        return Color.red;
                    case "de_finecap":
                    case "de_fineeunderwear":
                    case "de_fineheadband":
                    case "de_finescarf":
                    case "de_finestockings":
                    case "de_woolshorts":
                        return new Color(0.6f, 0.8f, 0.3f);
                    case "de_finetop":
                        return new Color(0.3f, 1f, 0.4f);
                    case "de_frillysocks":
                        return Color.cyan;
                    case "de_handbag":
                        return new Color(0.9f, 0.7f, 0.6f);
                    case "de_obibelt":
                    case "de_sfbottoms":
                    case "de_silkykimono":
                        return Color.blue;
                    case "de_sfsocks":
                    case "de_sfunderwear":
                    case "de_woolpants":
                    case "de_woolsocks":
                    case "de_woolsuit":
                    case "de_woolunderwear":
                        return new Color(0.9f, 0.9f, 0.4f);
                    case "de_silkparasol":
                    case "de_wooljumper":
                    case "de_woolskirt":
                    case "de_yfront":
                        return new Color(1f, 0.6f, 0.9f);
                    case "de_finesuit":
                    default:
                        return Color.white;
                }
            }
        }
    }
}

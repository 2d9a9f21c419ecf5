/*
 * Builds the design catalogue and its tabbed UI from the game settings, and routes card presses to
 * research or production. SetupDesigner runs three steps in order. BuildDesignList creates ranges
 * and designs, applies saved flags and completes recorded research. BuildUI creates one tab button
 * and panel per range and one DesignUI per design. RefreshDesigner then runs unlock checks and
 * updates every card. DataToLoad only takes effect if it is assigned before SetupDesigner. Id
 * lookups scan every range in catalogue order, and the Force methods rebuild queue and station
 * contents from saved ids.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lorlara.UI;
using System.Linq;

namespace Lorlara {
    public class Designer : MonoBehaviour {

        /// <summary>
        /// Assigned only at the end of SetupDesigner, so it stays null during setup.
        /// </summary>
        public static Designer instance;

        private Ranges rangesData;
        private Designs designsData;

        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private GameObject designRangeContent;

        [SerializeField]
        private GameObject rangeButtonUI;
        [SerializeField]
        private Transform designRangeButtonParent;
        [SerializeField]
        private GameObject designUi;
        [SerializeField]
        private Transform designRangeConentParent;

        [SerializeField]
        private UserInterface uiManager;

        [SerializeField]
        private Color lockedColor;

        [SerializeField]
        private Sprite[] rangeButtonBorderLines;

        [SerializeField]
        private Sprite rangeButtonNormal;
        [SerializeField]
        private Sprite rangeButtonPressed;

        /// <summary>
        /// Index of the visible range panel, set only by a successful SwitchRanges.
        /// </summary>
        private int activeId;

        /// <summary>
        /// When empty, every design keeps the default flags from its constructor.
        /// </summary>
        private List<DesignSaveData> dataToLoad = new List<DesignSaveData>();

        private List<DesignRange> designRanges = new List<DesignRange>();

        private List<GameObject> designRangeUis = new List<GameObject>();

        private List<Button> rangeButtons = new List<Button>();

        public List<DesignSaveData> DataToLoad {
            set {
                dataToLoad = value;
            }
        }

        void Awake() {
        }

        public void SetupDesigner() {
            rangesData = GameManager.Instance.Settings.Ranges;
            designsData = GameManager.Instance.Settings.Designs;

            BuildDesignList();

            BuildUI();

            RefreshDesigner();

            instance = this;
        }

        /// <summary>
        /// An unknown id returns false.
        /// </summary>
        public bool IsUnlocked(string id) {
            foreach (var range in designRanges) {
                foreach (var design in range.Designs) {
                    if (design.Id == id) {
                        return design.Unlocked;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Each design goes into designRanges[data.Range], so the order of range rows defines the
        /// index that the data refers to. For example, with three ranges a design with Range 3 is
        /// logged and skipped, though it was already constructed and registered in Design's static
        /// list.
        /// </summary>
        private void BuildDesignList() {
            designRanges.Clear();

            foreach (RangesData data in rangesData.dataArray) {
                designRanges.Add(new DesignRange(data));
            }

            foreach (DesignsData data in designsData.dataArray) {
                Design design = new Design(data);

                if (designRanges.Count <= data.Range) {
                    Debug.LogError("Can't add design " + data.Title + " as there's no range with id " + data.Range);
                    continue;
                } else {
                    // Only the first saved entry with a matching id is applied.
                    if (dataToLoad.Count > 0) { // creates the design script but updates the desings states to what they were set at in the saved file.
                        for (int i = 0; i < dataToLoad.Count; i++) {
                            if (dataToLoad[i].id == design.Id) {
                                design.LoadDesignData(dataToLoad[i]);
                                break;
                            }
                        }
                    }
                    designRanges[data.Range].AddDesign(design);
                }
            }

            // Complete research on designs
            foreach (var range in designRanges) {
                foreach (var design in range.Designs) {
                    if (GameStats.ContainsInt("researched_" + design.Id)) {
                        design.CompleteResearch();
                    }
                }
            }
        }

        private void BuildUI() {
            for (int i = 0; i < designRanges.Count; i++) {
                // Instantiate button
                Button rangeButton = Instantiate(rangeButtonUI, designRangeButtonParent).GetComponent<Button>();
                rangeButton.transform.GetChild(0).GetComponent<Text>().text = designRanges[i].Title.ToUpper();
                // rangeButtonBorderLines must hold at least one sprite per range, indexed in range
                // order.
                rangeButton.transform.GetChild(1).GetComponent<Image>().sprite = rangeButtonBorderLines[i];
                rangeButtons.Add(rangeButton);

                // A for-loop variable is shared across iterations in C#, so without this copy
                // every listener would switch to the final value of i.
                int cacheI = i;
                rangeButton.onClick.AddListener(() => {
                    SwitchRanges(cacheI);
                    SwitchRangeGraphics(rangeButton);
                    AudioManager.instance.PlayTapSound();
                });

                // Instantiate container Ui
                Transform content = Instantiate(designRangeContent, designRangeConentParent).GetComponent<Transform>();
                designRangeUis.Add(content.gameObject);

                for (int j = 0; j < designRanges[i].Designs.Count; j++) {
                    DesignUI designUiInstance = Instantiate(designUi, content).GetComponent<DesignUI>();
                    designUiInstance.SetupDesign(this, designRanges[i].Designs[j], lockedColor, j == 0 ? true : false);

                    // Called after SetupDesign, so the design's Unlock or ResearchedItem calls
                    // replace the locked setup view.
                    designRanges[i].Designs[j].AttachUi(designUiInstance);

                    // Only the first design of the first range is handed to the interface manager
                    // as the first research button.
                    if (i == 0 && j == 0) {
                        uiManager.SetFirstResearchButton(designUiInstance.GetButtonObject());
                    }
                }

                // make inactive til requested.
                content.gameObject.SetActive(false);
            }

            if (designRangeUis.Count > 0) {
                //activate the first one.
                designRangeUis[0].SetActive(true);
                scrollRect.content = designRangeUis[0].GetComponent<RectTransform>();
            }

            // With no ranges, SwitchRanges only logs, but rangeButtons[0] throws.
            SwitchRanges(0);
            SwitchRangeGraphics(rangeButtons[0]);
        }

        private void SwitchRangeGraphics(Button rangeButton) {
            foreach (var button in rangeButtons) {
                if (button == rangeButton) {
                    button.GetComponent<Image>().sprite = rangeButtonPressed;
                    // Child 1 holds the border-line image, which is shown only on the pressed tab.
                    button.transform.GetChild(1).gameObject.SetActive(true);
                } else {
                    button.GetComponent<Image>().sprite = rangeButtonNormal;
                    button.transform.GetChild(1).gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Every design must already have a DesignUI attached, because Ui is dereferenced without a
        /// check.
        /// </summary>
        public void RefreshDesigner() {
            foreach (DesignRange range in designRanges) {
                foreach (var design in range.Designs) {
                    design.CheckForUnlock();
                    design.Ui.UpdateInfo();
                }
            }
        }

        /// <summary>
        /// Returns the count of unlocked designs, for example 3 when three of eight are unlocked;
        /// RangeLength gives the total.
        /// </summary>
        public float RangeProgress(int id) {
            if (id >= designRanges.Count) {
                Debug.LogError("Range doesn't exist with id " + id);
                return 0;
            }

            int numUnlocked = 0;

            foreach (Design design in designRanges[id].Designs) {
                if (design.Unlocked) {
                    numUnlocked++;
                }
            }

            return (numUnlocked);
        }

        /// <summary>
        /// Keeps a sliding window of the last qualifying ids in catalogue order. With amount 2 and
        /// qualifying A, B, C, the result is [B, C]. An amount of 0 or less still leaves one id,
        /// since the removal needs a non-empty list.
        /// </summary>
        public List<string> MostRecentUnlockIds(int amount) {
            List<string> ids = new List<string>();

            foreach (var range in designRanges) {
                foreach (var design in range.Designs) {
                    if (design.Unlocked && design.Researched) {
                        if (ids.Count >= amount && ids.Count > 0) {
                            ids.RemoveAt(0); // remove the value from the list and shift the others down
                        }
                        ids.Add(design.Id);
                    }
                }
            }

            return ids;
        }

        /// <summary>
        /// Walks designs in catalogue order and stops at the first locked one, returning the price
        /// of the unlocked design just before it. If the very first design is locked, its own price
        /// is returned. The method throws if the first range has no designs.
        /// </summary>
        public int GetPriceOfMostRecentlyUnlockedItem() {
            Design recent = designRanges[0].Designs[0];

            foreach (var range in designRanges) {
                foreach (var design in range.Designs) {
                    if (design.Unlocked) {
                        recent = design;
                    } else {
                        return recent.SellingPrice;
                    }
                }
            }

            return recent.SellingPrice; // should be the last item in the designer
        }

        /// <summary>
        /// All production stations share Stationtaps, so Knit stands in for any of them; an unknown
        /// id returns 1.
        /// </summary>
        public int GetTapsNeededForAnItem(string itemId) {
            int tapsNeeded = 1;
            foreach (var range in designRanges) {
                foreach (var design in range.Designs) {
                    if(design.Id == itemId) {
                        return design.TapsNeeded(StationType.Knit);
                    }
                }
            }

            return tapsNeeded;
        }

        public int GetResearchTapsNeededForAnItem(string itemId) {
            int tapsNeeded = 1;
            foreach (var range in designRanges) {
                foreach (var design in range.Designs) {
                    if (design.Id == itemId) {
                        return design.TapsNeeded(StationType.Research);
                    }
                }
            }

            return tapsNeeded;
        }

        public float RangeLength(int id) {
            if (id >= designRanges.Count) {
                Debug.LogError("Range doesn't exist with id " + id);
                return 0;
            }

            return designRanges[id].Designs.Count;
        }

        public int GetActiveId() {
            return activeId;
        }

        private void SwitchRanges(int id) {

            // An out-of-range id logs and leaves activeId and the visible panel unchanged.
            if (designRangeUis.Count <= id) {
                Debug.LogError("No range: " + id);
                return;
            }

            for (int i = 0; i < designRangeUis.Count; i++) {
                designRangeUis[i].SetActive(i == id);
            }

            activeId = id;

            scrollRect.content = designRangeUis[id].GetComponent<RectTransform>();
        }

        /// <summary>
        /// Research is queued and then coins are spent; production is queued and then every card is
        /// refreshed so wool and queue limits show at once. A press that meets neither condition
        /// does nothing and plays no animation.
        /// </summary>
        public void ButtonPressed(Design design, System.Action animationCallback) {
            if (design.Unlocked && !design.Researched && GameManager.Instance.HasCoins(design.ResearchCost)) { // Research Item

                Station.AddDesignToStationQueue(StationType.Research, new ActiveDesign(design));
                GameManager.Instance.SpendCoins(design.ResearchCost);

                AudioManager.instance.PlaySound(FxClips.Click, 0, 0.4f);

                // Only the research path closes the tabs; the production path leaves the panel
                // open.
                uiManager.CloseTabs();

                if(animationCallback != null) {
                    animationCallback();
                }
            } else if (design.Unlocked && design.Researched && GameManager.Instance.HasWool(design.WoolType, design.WoolCost)) { // Produce Item
                Debug.Log("Design Selected: " + design.Title + " Wooltype: " + design.WoolType);
                GameManager.Instance.AddDesignToProductionQueue(new ActiveDesign(design));

                AudioManager.instance.PlaySound(FxClips.Click, 0, 0.4f);

                RefreshDesigner();

                if (animationCallback != null) {
                    animationCallback();
                }
            }
        }

        /// <summary>
        /// The outer check after the inner loop stops the search at the first match across ranges.
        /// </summary>
        public void ForceDesignToQueue(string designId) {

            Design design = null; 
            foreach(var range in designRanges) {
                foreach(var d in range.Designs) {
                    if(d.Id == designId) {
                        design = d;
                        break;
                    }
                }

                if(design != null) {
                    break;
                }
            }

            if(design == null) {
                Debug.LogError("Couldn't find design to load: " + designId);
                return;
            }

            Debug.Log("Re-adding to queue: " + design.Title);
            GameManager.Instance.AddDesignToProductionQueue(new ActiveDesign(design), true);
        }

        /// <summary>
        /// Logs and returns null when the id is not found.
        /// </summary>
        public Design GetDesign(string id) {

            Design design = null;
            foreach(var range in designRanges) {
                foreach(var d in range.Designs) {
                    if(d.Id == id) {
                        design = d;
                        break;
                    }
                }

                if(design != null) {
                    break;
                }
            }

            if(design == null) {
                Debug.LogError("Couldn't find design to load: " + id);
            }

            return design;
        }

        public void ForceNewDesignToStation(string designId, StationType stationType, int taps) { // Doesn't use the number of taps necessarily.
            Design design = null;
            foreach (var range in designRanges) {
                foreach (var d in range.Designs) {
                    if (d.Id == designId) {
                        design = d;
                        break;
                    }
                }

                if (design != null) {
                    break;
                }
            }

            if (design == null) {
                Debug.LogError("Couldn't find design to load: " + designId);
                return;
            }

            // Uses the first station of the given type. Non-Spin stations get the design queued,
            // then forced taps, then Interact; Spin adds to the production queue and calls
            // Interact before ForceTaps. Taps of 1 or less force 1, otherwise taps minus 1; for
            // example 5 forces 4.
            if(stationType != StationType.Spin) {
                Station.AddDesignToStationQueue(stationType, new ActiveDesign(design));
                Station station = Station.Stations(stationType)[0];
                station.ForceTaps(taps <= 1 ? 1 : taps - 1);
                station.Interact();
            } else {
                GameManager.Instance.AddDesignToProductionQueue(new ActiveDesign(design), true);
                Station station = Station.Stations(stationType)[0];
                station.Interact();
                station.ForceTaps(taps <= 1 ? 1 : taps - 1);
            }
        }
    }
}

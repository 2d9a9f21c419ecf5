/*
 * Drives one design card in the designer panel. SetupDesign shows the card as locked and wires its
 * button to Designer.ButtonPressed. The owning Design then calls Unlock, ResearchedItem,
 * UpdateLockReason and UpdateInfo as its state changes. The card's own unlocked and researched
 * flags copy the design's state and decide which texts each call may change. Button locking goes
 * through ChangeButtonState, where a positive reason keeps a coin or wool cost visible in a
 * warning colour instead of the lock message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorlara {
    public class DesignUI : MonoBehaviour {

        [SerializeField]
        private Text title;
        [SerializeField]
        private Text sellingPrice;
        [SerializeField]
        private Text produceResearchTaps;
        [SerializeField]
        private Text produceResearch;
        [SerializeField]
        private GameObject lockedOverlay;
        [SerializeField]
        private Text lockedText;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Button button;
        [SerializeField]
        private Button showButton;
        [SerializeField]
        private Text costText;
        [SerializeField]
        private Text actionText;
        [SerializeField]
        private Text lockedMessage;
        [SerializeField]
        private Image costIcon;

        [SerializeField]
        private Sprite lockedSprite;
        [SerializeField]
        private Sprite researchSprite;
        [SerializeField]
        private Sprite unlockedSprite;

        [SerializeField]
        private Sprite[] woolIcons;
        [SerializeField]
        private Sprite coinIcon;

        private Design design;

        /// <summary>
        /// Set only by Unlock and ResearchedItem and never cleared here, so a card cannot return to
        /// the locked view.
        /// </summary>
        private bool unlocked;
        private bool researched;

        private WoolType woolType;

        private Color lockedColour;

        [SerializeField]
        private Animator animator;

        /// <summary>
        /// Must run before any other method, since they all read design. The icon starts as a
        /// translucent black silhouette until ResearchedItem makes it white. Designer passes addTag
        /// for the first card of each range.
        /// </summary>
        public void SetupDesign(Designer designer, Design design, Color lockedColor, bool addTag = false) {
            this.design = design;

            title.text = "LOCKED";
            sellingPrice.text = NumberDisplay.GetDisplay(design.SellingPrice);
            produceResearch.text = "RESEARCH:";
            produceResearchTaps.text = NumberDisplay.GetDisplay(design.TapsNeeded(StationType.Research));
            lockedText.text = "LOCKED";
            showButton.image.sprite = lockedSprite;

            icon.sprite = design.Icon;
            icon.color = new Color(0f, 0f, 0f, 0.35f);
            if (addTag) {
                button.gameObject.tag = "FirstItemButton";
            }

            lockedColour = lockedColor;

            LockButton("LOCKED");

            // The press animation is handed to Designer as a callback, so it plays only when the
            // press starts research or production.
            button.onClick.AddListener(() => {
                designer.ButtonPressed(design, ()=> { PressAnimation();});
            });
        }

        public void PressAnimation() {
            animator.SetTrigger("Press");
        }

        public void UpdateLockReason(string reason) {
            // Lock reasons are ignored once the card is unlocked or researched, so a late
            // CheckForUnlock message cannot cover the card's cost.
            if (!unlocked && !researched) {
                lockedText.text = reason.ToUpper() + "!";
            }
        }

        public void Unlock() {
            // Returning here keeps a researched card from being put back into the research view.
            if (researched) {
                return;
            }

            UnlockButton();
            icon.sprite = design.Icon;

            unlocked = true;
            lockedOverlay.SetActive(false);
            title.text = design.Title.ToUpper();
            actionText.text = researched ? "PRODUCE: " : "RESEARCH:";
            costText.text = NumberDisplay.GetDisplay(design.ResearchCost);
            costIcon.sprite = coinIcon;
        }

        /// <summary>
        /// Sets both flags, then chooses between an active produce button and a wool warning, based
        /// on current wool stock.
        /// </summary>
        public void ResearchedItem() {
            researched = true;
            produceResearch.text = "PRODUCE:";
            produceResearchTaps.text = NumberDisplay.GetDisplay(design.ProductionTapsNeeded());

            icon.sprite = design.Icon;

            lockedOverlay.SetActive(false);
            unlocked = true;

            title.text = design.Title.ToUpper();
            icon.color = Color.white;

            if (GameManager.Instance.HasWool(design.WoolType, design.WoolCost)) {
                UnlockButton();
                actionText.text = "PRODUCE:";
                costText.text = design.WoolCost.ToString();
                // woolIcons needs an entry for every range index.
                costIcon.sprite = woolIcons[design.rangeIndex];
            } else {
                // Reason 2 keeps the wool cost visible in the warning colour instead of showing
                // the message.
                LockButton("NEED " + design.WoolCost + " WOOL", 2);
            }

            showButton.image.sprite = unlockedSprite;
        }

        /// <summary>
        /// Cards that are neither unlocked nor researched are left unchanged. For researched cards,
        /// the full-queue lock is applied last, so it overrides the wool result and, with reason 0,
        /// hides the cost.
        /// </summary>
        public void UpdateInfo() {
            // Researched & Unlocked
            if (researched && unlocked) {
                title.text = design.Title.ToUpper();

                if (GameManager.Instance.HasWool(design.WoolType, design.WoolCost)) {
                    UnlockButton();
                    actionText.text = "PRODUCE:";
                    costIcon.sprite = woolIcons[design.rangeIndex];
                    costText.text = design.WoolCost.ToString();
                } else {
                    LockButton("NEED " + design.WoolCost + " WOOL", 2);
                }

                if (!GameManager.Instance.CanAddDesignToProductionQueue()) {
                    LockButton("FULL QUEUE");
                }
            } else if (unlocked) {
                title.text = design.Title.ToUpper();
                if (researched) {
                    actionText.text = "PRODUCE:";
                } else {
                    actionText.text = "RESEARCH:";
                }
                costIcon.sprite = coinIcon;
                costText.text = design.ResearchCost.ToString();

                showButton.image.sprite = researchSprite;

                // Checks run in priority order: already researching, then no free researcher, then
                // too few coins; only when all pass is the button enabled.
                if (design.Researching) {
                    LockButton("RESEARCHING");
                } else if (!Station.CanAddDesignToStationQueue(StationType.Research)) {
                    LockButton("NO RESEARCHERS");
                } else if (!GameManager.Instance.HasCoins(design.ResearchCost)) {
                    LockButton("NEED " + NumberDisplay.GetDisplay(design.ResearchCost) + " COINS", 1);
                } else {
                    UnlockButton();
                }
            }
        }

        public GameObject GetButtonObject() {
            return button.gameObject;
        }

        private void LockButton(string message, int reason = 0) {
            // When reason is positive, ChangeButtonState disables lockedMessage again, so the text
            // is set but only the cost line shows.
            lockedMessage.enabled = true;
            ChangeButtonState(false, reason);
            lockedMessage.text = message;
        }

        private void UnlockButton() {
            lockedMessage.enabled = false;
            ChangeButtonState(true);
        }

        /// <summary>
        /// Reason 0 shows or hides the cost line with newState. Reason 1 forces the coin research
        /// cost, and any other positive reason forces the wool produce cost. In every case the
        /// interactable state and the final cost colour follow newState.
        /// </summary>
        private void ChangeButtonState(bool newState, int reason = 0) {
            if(reason > 0) {
                costText.color = new Color(0.941f, 0.502f, 0.502f);
                lockedMessage.enabled = false;
                costText.enabled = true;
                actionText.enabled = true;
                costIcon.enabled = true;
                actionText.color = GameManager.Instance.BlueColor;
                if(reason == 1) {
                    costIcon.sprite = coinIcon;
                    actionText.text = "RESEARCH: ";
                    costText.text = NumberDisplay.GetDisplay(design.ResearchCost);
                }else {
                    costIcon.sprite = woolIcons[design.rangeIndex];
                    actionText.text = "PRODUCE: ";
                    costText.text = NumberDisplay.GetDisplay(design.WoolCost);
                }
            } else {
                costText.enabled = newState;
                actionText.enabled = newState;
                costIcon.enabled = newState;
                actionText.color = Color.white;
            }

            costText.color = newState ? Color.white : new Color(0.941f, 0.502f, 0.502f);
            button.interactable = newState;
            showButton.interactable = newState;
            }
    }
}

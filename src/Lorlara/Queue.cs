/*
 * Each component is one production queue slot button. A slot is bought once with coins or buttons
 * and afterwards lets a queued item be refunded. Setup reads the slot's unlocked flag from
 * GameStats under a key built from queueNumber, and unlocks slots that are free or already bought.
 * Clicking a locked slot opens the purchase window with Purchase as its callback. Clicking an
 * unlocked slot uses a two-tap confirm: the first tap shows the delete icon for one second, and a
 * second tap within that time refunds the item.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Lorlara {

    public class Queue : MonoBehaviour {

        /// <summary>
        /// Static switch shared by all slots; while it is false, clicks on locked slots do nothing.
        /// </summary>
        public static bool enableQueuePurchase = true;
        public static int queueSize = 0;

        [SerializeField] private int queueNumber;

        public Lorlara.UI.UserInterface userInterface;
        public GameObject nextQueue;

        public Currency currency;
        public int cost;
        public Sprite unlockedIcon;
        public Sprite lockedIcon;
        public Image deleteIcon;

        /// <summary>
        /// Handed to the purchase window so that confirming runs Purchase, which Setup adds.
        /// </summary>
        public UnityAction tryPruchase;

        private ActiveDesign design;

        private Button button;
        private Image image;

        private string savename;
        private bool primedForRemove = false;

        private WaitForSeconds wait;

        private bool unlocked = false;

        private Coroutine removeTimer;

        /// <summary>
        /// Must run before the other methods, since it fetches image and button and creates the
        /// one-second wait they use.
        /// </summary>
        public void Setup() {

            wait = new WaitForSeconds(1f);

            image = GetComponent<Image>();
            button = GetComponent<Button>();

            tryPruchase += Purchase;

            image.sprite = lockedIcon;

            savename = "Queue" + queueNumber;

            if (GameStats.ContainsInt(savename)) {
                // A stored 1 means bought, and a missing key is created as 0 so later reads find
                // it.
                unlocked = GameStats.GetInt(savename) == 1 ? true : false;
            } else {
                GameStats.Set(savename, 0);
            }

            // A cost of 0 makes the slot free, so it unlocks without any purchase.
            if (cost == 0 || unlocked) {
                Unlock();
            }

            button.onClick.AddListener(() => { ButtonAction();});

        }

        public void OpenPurchaseWindow() {
            if(enableQueuePurchase)
                userInterface.OpenQueuePurchaseWindow(currency, cost, tryPruchase);
        }

        public void Purchase() {

            GameStats.Set(savename, 1);

            switch(currency) {
                case Currency.Coins:
                    // A short balance returns before Unlock, so the icon and button stay locked.
                    if (GameManager.Instance.HasCoins(cost))
                        GameManager.Instance.SpendCoins(cost);
                    else
                        return;

                    break;
                case Currency.Buttons:
                    if (GameManager.Instance.HasButtons(cost))
                        GameManager.Instance.SpendButtons(cost);
                    else
                        return;

                    break;
            }

            Unlock();
        }

        void Unlock() {

            unlocked = true;
            image.sprite = unlockedIcon;
            userInterface.AddQueue(button);
            // queueSize is static, so it counts unlocked slots across all Queue instances; nothing
            // in this class lowers it.
            queueSize++;

            if (nextQueue != null) {
                nextQueue.SetActive(true);
            }

        }

        private void ButtonAction() {
            if (unlocked)
                TryRemove();
            else
                OpenPurchaseWindow();
        }

        public void TryRemove() {

            if (!PlayerProgression.instance.AllowRefundingItems)
                return;

            AudioManager.instance.PlayTapSound();

            Debug.LogWarning($"{GameManager.Instance.ProductionQueue.Count}   {queueNumber}");

            // A slot whose index is at or beyond the number of queued items holds nothing to
            // refund, so the tap opens the designer instead. Example: with 2 items queued, slots 0
            // and 1 hold items and slot 2 opens the designer.
            if (GameManager.Instance.ProductionQueue.Count <= queueNumber) {
                GameManager.Instance.OpenDesigner();
                return;
            }
        

            // Second tap inside the window: refund, hide the icon, and stop the pending timer so
            // it cannot reset state later.
            if (primedForRemove) {
                Debug.Log("Removing item from queue");
                RemoveItemFromQueue();
                deleteIcon.enabled = false;
                primedForRemove = false;
                if (removeTimer != null)
                    StopCoroutine(removeTimer);
            } else {

                primedForRemove = true;

                deleteIcon.enabled = true;
                removeTimer = StartCoroutine(RemoveTimer());
            }

        }

        /// <summary>
        /// Waits on the cached one-second WaitForSeconds, then clears the primed state, so a first
        /// tap with no confirmation expires.
        /// </summary>
        IEnumerator RemoveTimer() {
            yield return wait;
            deleteIcon.enabled = false;
            primedForRemove = false;
        }

        public void RemoveItemFromQueue() {

            GameManager.Instance.RefundItemFromQueue(queueNumber);

            AudioManager.instance.PlayTapSound();
        }

    }

}

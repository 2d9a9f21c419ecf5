/*
 * Runs the shop counters that turn finished designs into coins. All sell stations share a static
 * list of displays, one prompt and a readiness flag. Taking a design from the sell queue calls a
 * customer to a randomly chosen idle sell station. That station's PerformSale starts work on the
 * first stocked display and shows the prompt after the throw time. FinishWork gathers every
 * customer-chosen design from all displays, adds worker and design-level quality bonuses as a
 * percentage of the price, pays the coins, and calls the next customer while designs remain.
 */
using Lorlara.FX;
using Lorlara.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lorlara
{
    public class SellStation : Station
    {
        /// <summary>
        /// Static and shared by every sell station; entries are only ever added here. ShopIsFull
        /// and RefreshPrompt read displays[0], so they need at least one registered display.
        /// </summary>
        public static List<Display> displays = new List<Display>();

        [SerializeField]
        Worker[] allActiveWorkers;

        /// <summary>
        /// Static, so each instance's Awake overwrites it and the last Awake to run decides which
        /// prompt all stations use.
        /// </summary>
        public static SellPrompt sellPrompt;
        public GameObject sellPromptObject;

        bool customerHasArrived;
        static bool readyToSell = false;

        WaitForSeconds designSaleDelay;
        WaitForSeconds halfSecond;

        [SerializeField]
        Designer designer;


        public override void Awake()
        {
            base.Awake();

            // Needs sellPromptObject to be assigned and to carry a SellPrompt component.
            sellPrompt = sellPromptObject.GetComponent<SellPrompt>();

            designSaleDelay = new WaitForSeconds(0.1f);
            halfSecond = new WaitForSeconds(0.5f);
        }

        public static void RegisterDisplay(Display display)
        {
            if (display == null)
            {
                Debug.LogError("Display is null.");
                return;
            }

            // Duplicates are not checked; a display registered twice is interacted with and sold
            // from twice.
            displays.Add(display);
        }
        
        public override void Interact()
        {
            // Sell stations only progress existing work on tap; they never pull from the queue or
            // open the designer here.
            if (working && timeSinceLastTap >= GameManager.Instance.Settings.CharacterTapCooldown)
            {
                ProgressWork();
                timeSinceLastTap = 0;
            }
        }

        public static bool CanRequestDesignFromQueue()
        {
            return Station.StationQueue(StationType.Sell).Count > 0;
        }

        public static ActiveDesign RequestDesignFromQueue()
        {
            // Returns null on an empty queue instead of letting Dequeue throw.
            if (Station.StationQueue(StationType.Sell).Count == 0) { return null; }

            var design = Station.StationQueue(StationType.Sell).Dequeue();
            design.ProgressToStation(StationType.Sell);

            ShowTapNotifications(StationType.Sell);

            // CallCustomer indexes into the list of idle sell stations, so it needs at least one;
            // both callers check IdleWorkers first.
            if (Station.IdleWorkers(StationType.Sell) != 0)
            {
                CallCustomer();
            }

            return design;
        }

        protected override void ItemHasBeenAddedToQueue()
        {
            base.ItemHasBeenAddedToQueue();
            foreach (var display in displays)
            {
                display.Interact();
            }
        }

        protected override void ShowTapNotification(bool show)
        {
            show = StationQueue(StationType.Sell).Count > 0;
            foreach (var display in displays)
            {
            }
        }

       

        /// <summary>
        /// The int overload of Random.Range excludes its upper bound, so with 3 idle stations the
        /// index is 0, 1 or 2.
        /// </summary>
        static void CallCustomer()
        {
            // Only an idle sell station is picked.
            var idleStations = Station.Stations(StationType.Sell).FindAll(station => (station as SellStation).IsIdle());
            (idleStations[Random.Range(0, idleStations.Count)] as SellStation).WaitForCustomer();
        }

        void WaitForCustomer()
        {
            // The condition is always true, so the wait ends as soon as Unity checks it and the
            // sale begins with no real delay.
            StartCoroutine(PerformSale(new WaitUntil(() => true)));
        }

        public bool ShopIsFull()
        {
            // Only the first display decides fullness: full once its stack count reaches
            // unlockedStackSize.
            return displays[0].GetDeisgnStackCount() >= displays[0].unlockedStackSize ? true : false;
        }

        IEnumerator PerformSale(WaitUntil wait)
        {
            // Wait before making sale, so it looks like the customer has reached the shop.
            working = true;
            // working is raised before the wait and is cleared again only on the no-stock exit
            // below.
            yield return wait;

            // Ok, so this workers is ready to sell an item now. Show indication, etc.
            readyToSell = transform;

            // Check which display has an item in them.
            var avaliableDisplays = new List<Display>();
            foreach (var item in displays)
            {
                if (item.HasDesign())
                {
                    avaliableDisplays.Add(item);
                }
            }

            // If there's no avaliable displays, don't start the animation.
            if (avaliableDisplays.Count == 0)
            {
                Debug.LogError("No free display slots in any stack.");
                working = false;
                yield break;
            }

            // Only the first stocked display's first design drives the work; the designs actually
            // sold are gathered in FinishWork.
            var chosenDesign = avaliableDisplays[0].GetFirstDesign();

            // Work on the calculated outcome for a while.
            StartCoroutine(Work(chosenDesign, true));

            // The prompt appears after ItemThrowTime, and only if readyToSell is still set then.
            StartCoroutine(ShowPrompt());
        }

        IEnumerator ShowPrompt()
        {
            yield return new WaitForSeconds(GameManager.Instance.Settings.ItemThrowTime);
            RefreshPrompt();
        }

        protected override void FinishWork(ActiveDesign design)
        {
            // Clearing readyToSell first means a ShowPrompt still waiting will not bring the
            // prompt back.
            sellPrompt.DisablePrompt();
            readyToSell = false;

            int soldItemsAmount = 0;
            int totalPrice = 0;
            PlayerProgression.instance.brotherHasSoldItem = true;

            activeWorker.ProgressBar.ShowLevelIcon(true);

            // Loop all displays for removal amount.
            foreach (var display in displays)
            {
                // Only remove if there's a design to remove.
                if (display.HasDesign())
                {
                    // Every stocked display contributes all of its customer-chosen designs, each
                    // adding one item and its SellingPrice.
                    var customerChosenDesigns = display.CustomerChosenDesign();
                    foreach (var chosenDesign in customerChosenDesigns)
                    {
                        soldItemsAmount++;
                        totalPrice += chosenDesign.Design.SellingPrice;

                        chosenDesign.Sold(); // Analytics.
                        display.UpdateSprites();
                    }
                }
            }

            // Finish the work for the chosen outcome.
            base.FinishWork(design);

            // Talking
            StartCoroutine(CustomerTalk());

            // Achievements
            AchievementManager.instance.UpdatedValues(AchievementValues.ItemsSold, soldItemsAmount, true);

            // Counter animation.
            activeWorker.PlayWorkAnimationForTime(2);

            // Calculate quality and worker bonuses.

            float qualityBonus = 0;
            // Sums QualityModifer across every worker in allActiveWorkers, logged as a percentage.
            foreach (var item in allActiveWorkers)
            {
                qualityBonus += item.QualityModifer;
            }
            Debug.Log("Total quality bonus for this sale from workers: " + qualityBonus + "%");

            var designQuality = GameManager.Instance.GetDesignQualityBonus(design.Design.Level);
            Debug.Log("Design quality bonus from level of design: " + designQuality + "%");

            qualityBonus += designQuality;

            // Bonus percent of the total price, truncated: price 250 with bonus 12 gives 2.5 × 12
            // = 30, so 280 is paid; price 199 at 5 gives 9.95, which truncates to 9.
            var percentage = (totalPrice / 100f) * qualityBonus; // Percentage
            int flatValue = (int)percentage; // % > Flat value
            Debug.Log("Total extra price added to this sale: " + flatValue);

            // Add percentage modifier.
            totalPrice += flatValue;

            GameManager.Instance.CompletePurchase(soldItemsAmount + " Items", totalPrice, 0);

            // Reward player for sale.
            GameManager.Instance.AddCoins(totalPrice);
            // The popup shows totalPrice multiplied by CoinBoostAmount, while AddCoins above is
            // passed the unmultiplied total.
            CreateTextPopUp.instance.CreateInstance(transform.position, 4f, "+" + NumberDisplay.GetDisplay(totalPrice * GameManager.Instance.CoinBoostAmount), Vector3.up, 2, Color.green, 5f, true, Color.gray, 0.1f);
            CustomerManagment.instance.MarkCustomerForLeaving();

            // Some feedback.
            FXPooling.instance.CallEffect(FXType.CashOut, activeWorker.transform.position);
            AudioManager.instance.PlaySound(FxClips.SaleComplete);

            // Now if there are still any items to sell, call a new customer
            if (Station.IdleWorkers(StationType.Sell) != 0 && MoreDesignsToSell())
            {
                CallCustomer();
            }

            if (designer)
            {
                designer.RefreshDesigner();
            }

            // Random Decorations!
            DecorationManager.instance.CheckUnlockCondition();

            Orders.instance.CheckIfCanTakeOrders();
        }

        IEnumerator CustomerTalk()
        {
            yield return halfSecond;
            AudioManager.instance.PlaySound(FxClips.Customer_Talk);
        }

        bool MoreDesignsToSell()
        {
            foreach (var display in displays)
            {
                if (display.HasDesign()) { return true; }
            }

            return false;
        }

        public static int NumberOfDisplays()
        {
            return displays.Count;
        }

        public static void RefreshPrompt()
        {
            // Does nothing unless a sale is in progress, and shows icons only from the first
            // display's showcased designs.
            if (!readyToSell) { return; }

            var newSprites = new List<Sprite>();

            foreach (var item in displays[0].showcasingDesign)
            {
                newSprites.Add(item.Design.Icon);
            }

            sellPrompt.EnablePrompt(newSprites.ToArray());
        }
    }
}

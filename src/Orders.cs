/*
 * Runs one customer order at a time. While no order exists, Update counts down, and at zero
 * GenerateNewOrder builds an Order from a recent design and the OrderSettings ranges. Tapping the
 * box opens a tab where the order is started; each AddToOrder counts one item, reaching the amount
 * completes the order after the item-throw delay, and Collect pays coins and restarts the
 * countdown. Running out of time fails the order the same way without paying. SaveGame copies the
 * order and countdown into the save, LoadGame restores them, and MobileNotifcations is told when
 * to schedule or cancel reminders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorlara; using Lorlara.UI; using Lorlara.Sprites; using Lorlara.FX;

public class Orders : MonoBehaviour
{
    #region variables
    /// <summary>
    /// Assigned in Awake, so the last Orders to wake is the one referenced.
    /// </summary>
    public static Orders instance; //self ref

    [SerializeField] OrderSettings settings;
    [SerializeField] Color fadedOutColor;
    [SerializeField] GameObject box;
    /// <summary>
    /// Fetched from box in Awake.
    /// </summary>
    SpriteRenderer boxSprite;
    [SerializeField] SpriteRenderer sideSprite;
    [SerializeField] UnityEngine.UI.Text boxText;
    [SerializeField] UnityEngine.UI.Text timeText;
    /// <summary>
    /// null means waiting for an order; not started means offered; started but not completed means
    /// in progress; completed means waiting to be collected. BuildUi picks its tab from these
    /// states.
    /// </summary>
    [HideInInspector] public Order activeOrder; //Current order being worked on by the player

    /// <summary>
    /// Computed in BuildUi and read by the skip button's listener when it is clicked.
    /// </summary>
    int buttonsToSkip;

    [SerializeField] GameObject touchPrompt;
    public string ActiveOrder
    {
        get
        {
            // Unstarted orders count as no order here.
            if (activeOrder == null || !activeOrder.started)
            {
                return string.Empty;
            }
            return activeOrder.designId;
        }
    }
    public Vector3 BoxLocation { get { return box.transform.position; } }

    [SerializeField] GameObject extension;

    [SerializeField] SpriteOutline outline;
    [SerializeField] SpriteSquash squash;

    /// <summary>
    /// Set to true once in CheckIfCanTakeOrders and never cleared in this class.
    /// </summary>
    bool canTakeOrders;

    /// <summary>
    /// Seconds; Awake replaces it with a random value from the settings.
    /// </summary>
    float timeUntilNextOrder = 60f;

    bool tabOpen;
    #region UI
    [Space(20), Header("UI")]
    [SerializeField] GameObject uiTab;
    [SerializeField] GameObject orderInTab;
    [SerializeField] GameObject orderInProgressTab;
    [SerializeField] GameObject orderCompleteTab;
    [SerializeField] GameObject orderWaitingTab;

    [SerializeField] Image designIcon;
    [SerializeField] Text orderAmountNeeded;
    [SerializeField] Text orderPrice;
    [SerializeField] Text timeToCompleteWholeOrder;

    [SerializeField] Image inProgressDesignIcon;
    [SerializeField] Text inProgressDesignLeft;
    [SerializeField] Text inProgressCash;
    [SerializeField] Text inProgressTimeLeft;

    [SerializeField] Button collect;
    [SerializeField] Button collectx2;
    [SerializeField] Text collectCoins;

    [SerializeField] Text remaningTimeForOrder;
    [SerializeField] Text buttonPrice;
    [SerializeField] Button minus30mins;
    [SerializeField] Button skipWait;
    #endregion
    #endregion

    List<string> allowedOrders = new List<string>();
    #region unity methods
    /// <summary>
    /// settings is read before anything else, so the asset must be assigned in the inspector; the
    /// box starts hidden and faded and the order is cleared.
    /// </summary>
    void Awake()
    {
        timeUntilNextOrder = GetNextOrderTime();
        instance = this;

        boxSprite = box.GetComponent<SpriteRenderer>();
        box.SetActive(false);
        sideSprite.sprite = null;
        boxSprite.color = fadedOutColor;
        touchPrompt.SetActive(false);
        extension.SetActive(false);
        timeText.text = string.Empty;
        boxText.text = string.Empty;
        activeOrder = null;
        OrderAnimation(false);
    }

    void Start()
    {
        CheckIfCanTakeOrders();
        // A new-order notification is scheduled only once orders are unlocked.
        if (canTakeOrders) MobileNotifcations.instance.NewOrder(timeUntilNextOrder);
    }

    public void BoxTapped()
    {
        OpenUi();
    }

    void Update()
    {
        // The tab is refreshed before the lock check, so it stays up to date even while orders are
        // locked.
        if (tabOpen)
        {
            UpdateUI();
        }
        
        if (!canTakeOrders)
        {
            return;
        }

        if (activeOrder != null)
        {
            if (activeOrder.started && !activeOrder.completed)
            {
                // The time is shown before it is decremented; the second argument flags the last
                // minute.
                timeText.text = string.Empty + NumberDisplay.GetTimeFormat(activeOrder.timeRemaining, activeOrder.timeRemaining < 60f);
                activeOrder.timeRemaining -= Time.deltaTime;

                // An order whose last item is on its way to the box is not failed.
                if (activeOrder.timeRemaining <= 0 && CanAddToOrder())
                {
                    FailOrder();
                }
            } else
            {
                // Offered and completed orders show no timer.
                timeText.text = string.Empty;
            }
        } else
        {
            timeText.text = string.Empty + NumberDisplay.GetTimeFormat(timeUntilNextOrder, timeUntilNextOrder < 60f);
            timeUntilNextOrder -= Time.deltaTime;

            // The countdown may pass below zero by part of a frame; GenerateNewOrder accepts any
            // value at or below zero.
            if (timeUntilNextOrder <= 0)
            {
                GenerateNewOrder();
            }
        }

    }
    #endregion

    public void IncreaseTime(float timeToAdd)
    {
        // Run as a coroutine on GameManager.Instance, not on this object.
        GameManager.Instance.StartCoroutine(AddToTimers(timeToAdd));
    }

    System.Collections.IEnumerator AddToTimers(float timeToAdd)
    {
        yield return new WaitForSeconds(.5f);

        if (activeOrder != null)
        {
            // With an order, the time is subtracted from its remaining time; otherwise, if orders
            // are unlocked, the countdown shrinks, e.g. 300 − 120 = 180, and the notification is
            // rescheduled.
            activeOrder.timeRemaining -= timeToAdd;
        }
        else if (canTakeOrders)
        {
            timeUntilNextOrder -= timeToAdd;
            MobileNotifcations.instance.NewOrder(timeUntilNextOrder);
        }
    }

    public void CheckIfCanTakeOrders()
    {
        // This keeps unlocking one-way: once open, orders are never checked again.
        if (canTakeOrders)
        {
            return;
        }

        // The key must exist and hold a value of at least 1.
        if (GameStats.ContainsInt(settings.StartTakingOrdersFrom) &&
            GameStats.GetInt(settings.StartTakingOrdersFrom) >= 1)
        {
            gameObject.SetActive(true);
            box.SetActive(true);
            extension.SetActive(true);
            canTakeOrders = true;
        }
    }

    void GenerateNewOrder()
    {
        // Guards against being called before the countdown ends or while an order already exists.
        if (timeUntilNextOrder > 0 || activeOrder != null)
        {
            Debug.Log("Can't generate new order.");
            return;
        }

        Debug.Log("Generating new Order...");

        // Figure out which designs can be ordered
        List<string> designIds = Designer.instance.MostRecentUnlockIds(settings.OrderDiversity);

        // Choose one of the designs to make for this order
        Design design = Designer.instance.GetDesign(designIds[Random.Range(0, designIds.Count)]);

        // Settle how many people want this design
        int designAmount = Random.Range(settings.MinAmount, settings.MaxAmount + 1);

        // Calculate how long they want it for
        float timeNeeded = designAmount * Random.Range(settings.MinTimePerDesign, settings.MaxTimePerDesign);
 
        NewOrderIn(new Order(design, designAmount, timeNeeded, Random.Range(settings.MinCoinBonus, settings.MaxCoinBonus)));
    }

    /// <summary>
    /// Goes false as soon as the last item is counted, which Update uses to hold off failing an
    /// order that is being completed.
    /// </summary>
    public bool CanAddToOrder()
    {
        if (activeOrder == null)
        {
            return false;
        }
        if (activeOrder.amountMade < activeOrder.amountNeeded)
        {
            return true;
        }
        return false;
    }

    public void AddToOrder()
    {
        if (activeOrder == null)
        {
            Debug.LogError("Um, active order is null.");
            return;
        }

        // Reaching the amount only starts the delayed completion; completed is set later by the
        // coroutine.
        activeOrder.amountMade += 1;
        if (activeOrder.amountMade >=  activeOrder.amountNeeded)
        {
            CompleteOrder();
        }

        boxText.text = string.Format("{0}/{1} {2}", activeOrder.amountMade, activeOrder.amountNeeded, activeOrder.design.Title);

        if (tabOpen)
        {
            BuildUi();
        }
        // Saves after every single item.
        GameManager.Instance.SaveGame();
    }


    //follow through methods

    void NewOrderIn(Order order)
    {
        // Used for both fresh and loaded orders; designId is copied from the design so the save
        // can find the design again.
        activeOrder = order;
        order.designId = order.design.Id;

        touchPrompt.SetActive(true);

        OrderAnimation(true);

        sideSprite.sprite = null;
        boxSprite.color = Color.white;
        boxText.text = "New Order In!";

        PlayerProgression.instance.StartOrdersTutorial();
        MobileNotifcations.instance.CancelNewOrder();

        // A loaded order that was already running is restored straight to its in-progress state;
        // true bypasses StartOrder's already-started guard.
        if (activeOrder.started)
        {
            StartOrder(true);
        }

        if (tabOpen)
        {
            BuildUi();
        }

    }

    public void StartOrder(bool overide = false)
    {
        // Without overide, a second start does nothing.
        if (activeOrder == null || (!overide && activeOrder.started))
        {
            return;
        }

        activeOrder.started = true;

        touchPrompt.SetActive(false);
        OrderAnimation(false);
        sideSprite.sprite = activeOrder.design.Icon;
        boxSprite.color = Color.white;
        boxText.text = string.Format("{0}/{1} {2}", activeOrder.amountMade, activeOrder.amountNeeded, activeOrder.design.Title);
        GameManager.Instance.SaveGame();

        // Schedules the expiry reminder for the order's remaining time.
        MobileNotifcations.instance.OrderExpire(activeOrder.timeRemaining, activeOrder.design.Title);
        CloseUi();
    }

    void CompleteOrder()
    {
        Debug.Log("Order done");

        StartCoroutine(CompleteOrderAfterTime());

    }

    /// <summary>
    /// completed stays false for ItemThrowTime seconds; meanwhile CanAddToOrder is false, so Update
    /// does not fail the order, and Collect still refuses it.
    /// </summary>
    System.Collections.IEnumerator CompleteOrderAfterTime()
    {
        yield return new WaitForSeconds(GameManager.Instance.Settings.ItemThrowTime);
        activeOrder.completed = true;
        MobileNotifcations.instance.CancelOrderExpire();

        boxText.text = string.Format("Order Completed!");
        touchPrompt.SetActive(true);
        OrderAnimation(true);

        // The number of items sold is reported to achievements.
        AchievementManager.instance.UpdatedValues(AchievementValues.ItemsSold, activeOrder.amountMade, true);
        //Orders notification pop-up
        NotificationsManager.instance.CallNotification(activeOrder.design.Icon, "Order Completed!").onClick.AddListener(() => { OpenUi(); });
    }

    public void FailOrder()
    {
        Debug.Log("Order failed");
        RemoveActiveOrderAndStartTimer();
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Shared by failing and collecting: it clears the order and the box, draws a new countdown and
    /// swaps the expiry notification for a new-order one.
    /// </summary>
    void RemoveActiveOrderAndStartTimer()
    {
        activeOrder = null;
        touchPrompt.SetActive(false);
        OrderAnimation(false);
        timeText.text = string.Empty;
        boxText.text = string.Empty;
        sideSprite.sprite = null;
        boxSprite.color = fadedOutColor;
        timeUntilNextOrder = GetNextOrderTime();

        MobileNotifcations.instance.CancelOrderExpire();
        MobileNotifcations.instance.NewOrder(timeUntilNextOrder);

        if (tabOpen)
        {
            BuildUi();
        }
    }

    public void LoadGame()
    {
        // Invoke finds the method by name, so the string must match DelayedLoad exactly.
        Invoke("DelayedLoad", .2f);
    }

    void DelayedLoad()
    {
        Order savedOrder = GameManager.Instance.Persistence.Save.activeOrder;
        if (savedOrder == null)
        {
            // The saved countdown is used only when orders are unlocked and it is above zero;
            // otherwise the value drawn in Awake stays.
            if (canTakeOrders && GameManager.Instance.Persistence.Save.timeUntilNextOrder > 0) timeUntilNextOrder = GameManager.Instance.Persistence.Save.timeUntilNextOrder;
            Debug.Log("No order found.");
            return;
        }
        // The Design reference is looked up again from designId rather than taken from the save.
        savedOrder.design = Designer.instance.GetDesign(savedOrder.designId);

        NewOrderIn(savedOrder);
        // An order saved full is completed again, so completed gets set after the throw delay.
        if (savedOrder.amountMade >= savedOrder.amountNeeded)
        {
            CompleteOrder();
        }
    }

    public void SaveGame()
    {
        // Stores the order object itself, not a copy, along with the current countdown.
        GameManager.Instance.Persistence.Save.activeOrder = activeOrder;
        GameManager.Instance.Persistence.Save.timeUntilNextOrder = timeUntilNextOrder;
    }

    #region Description
    /// <returns>The next time an order will be created (in game).</returns>
    float GetNextOrderTime()
    {
        // The float range includes both ends: 50 to 600 seconds with the default settings.
        return Random.Range(settings.MinTimeBetweenOrders, settings.MaxTimeBetweenOrders);
    }
    #endregion

    void OrderAnimation(bool animation)
    {
        // The squash effect runs only while the box is waiting for the player, i.e. a new or a
        // completed order.
        squash.enabled = animation;
    }



    #region save methods
    public void Collect(bool timesTwo)
    {
        if (activeOrder == null || !activeOrder.completed)
        {
            Debug.Log("shouldnt be collecting when the order is not done.");
            return;
        }

        // SellingPrice × amountMade × coinBonus, e.g. 30 × 8 × 2 = 480, or 960 after an ad; the
        // popup shows this times CoinBoostAmount.
        int coins = activeOrder.design.SellingPrice * activeOrder.amountMade * activeOrder.coinBonus;

        if (timesTwo)
        {
            coins *= 2;
        }

        GameManager.Instance.AddCoins(coins, true);
        CreateTextPopUp.instance.CreateInstance(box.transform.position, 4f, "+" + NumberDisplay.GetDisplay(coins * GameManager.Instance.CoinBoostAmount), Vector3.up, 2, Color.green, 5f, true, Color.gray, .1f);
        FXPooling.instance.CallEffect(FXType.CashOut, box.transform.position);
        AudioManager.instance.PlaySound(FxClips.SaleComplete);
        // The order is cleared before saving, so the save no longer holds the collected order.
        RemoveActiveOrderAndStartTimer();
        GameManager.Instance.SaveGame();
        CloseUi();
    }
    #endregion

    #region UI control methods
    void OpenUi()
    {
        // The tab is built before it is shown; other tabs are closed and the game is paused.
        if (!tabOpen)
        {
            BuildUi();
            Debug.Log("Opening orders");
            tabOpen = true;
            GameManager.Instance.GetUserInterface().CloseTabs();
            GameManager.Instance.Paused = true;

            uiTab.SetActive(true);
            AudioManager.instance.PlaySound(FxClips.Tab_Open);
        }
        // Set even when the tab was already open.
        PlayerProgression.instance.orderStarted = true;
    }

    /// <summary>
    /// Refreshes only the time texts each frame; everything else comes from BuildUi.
    /// </summary>
    void UpdateUI()
    {
        if (activeOrder != null)
        {
            inProgressTimeLeft.text = NumberDisplay.GetTimeFormat(activeOrder.timeRemaining, activeOrder.timeRemaining < 60f) + " Left";
        }
        else
        {
            remaningTimeForOrder.text = NumberDisplay.GetTimeFormat(timeUntilNextOrder, timeUntilNextOrder < 60f);
        }
    }

    void BuildUi()
    {
        // All four panels are hidden first, so exactly one of them is visible afterwards.
        orderInTab.SetActive(false);
        orderInProgressTab.SetActive(false);
        orderCompleteTab.SetActive(false);
        orderWaitingTab.SetActive(false);

        if (activeOrder != null && !activeOrder.started)
        {
            orderInTab.SetActive(true);

            designIcon.sprite = activeOrder.design.Icon;
            orderAmountNeeded.text = "x" + activeOrder.amountNeeded;
            // The offered price uses amountNeeded, not amountMade.
            orderPrice.text = NumberDisplay.GetDisplay(activeOrder.design.SellingPrice * activeOrder.coinBonus * activeOrder.amountNeeded);

            timeToCompleteWholeOrder.text = NumberDisplay.GetTimeFormat(activeOrder.timeRemaining, activeOrder.timeRemaining < 60f) + " to complete the order!";
        }
        else if (activeOrder != null && activeOrder.started && !activeOrder.completed)
        {
            orderInProgressTab.SetActive(true);

            inProgressDesignIcon.sprite = activeOrder.design.Icon;
            inProgressDesignLeft.text = string.Format("{0}/{1}", activeOrder.amountMade, activeOrder.amountNeeded);
            inProgressCash.text = NumberDisplay.GetDisplay(activeOrder.design.SellingPrice * activeOrder.coinBonus * activeOrder.amountNeeded);

            inProgressTimeLeft.text = NumberDisplay.GetTimeFormat(activeOrder.timeRemaining, activeOrder.timeRemaining < 60f) + " Left";
        }
        else if (activeOrder != null && activeOrder.started && activeOrder.completed)
        {
            orderCompleteTab.SetActive(true);

            // Old listeners are removed so repeated rebuilds don't stack handlers.
            collect.onClick.RemoveAllListeners();
            collect.onClick.AddListener(() => { AudioManager.instance.PlayTapSound(); Collect(false); });

            collectx2.onClick.RemoveAllListeners();
            // Collect(true) runs only through the rewarded-ad callback.
            collectx2.onClick.AddListener(() => { AudioManager.instance.PlayTapSound(); AdManager.Instance.PlayRewardedVideoAd(() => { Collect(true); }); });

            collectCoins.text = NumberDisplay.GetDisplay(activeOrder.design.SellingPrice * activeOrder.amountNeeded * activeOrder.coinBonus);
        }
        else
        {

            orderWaitingTab.SetActive(true);

            remaningTimeForOrder.text = NumberDisplay.GetTimeFormat(timeUntilNextOrder, timeUntilNextOrder < 60f);

            // The skip cost is derived from the remaining countdown at build time.
            buttonsToSkip = GameManager.Instance.TimeToButtons(timeUntilNextOrder);

            skipWait.interactable = GameManager.Instance.HasButtons(buttonsToSkip);
            buttonPrice.text = buttonsToSkip.ToString();

            skipWait.onClick.RemoveAllListeners();
            skipWait.onClick.AddListener(() => 
            {
                AudioManager.instance.PlayTapSound();
                if (GameManager.Instance.HasButtons(buttonsToSkip))
                {
                    // Sets the countdown to zero, so the next Update generates an order.
                    timeUntilNextOrder -= timeUntilNextOrder;
                    GameManager.Instance.SpendButtons(buttonsToSkip);
                    BuildUi();
                    AudioManager.instance.PlaySound(FxClips.SaleComplete);
                    DelaySave();
                }
                Collect(false);
            });

            minus30mins.onClick.RemoveAllListeners();
            minus30mins.onClick.AddListener(() => 
            {
                AudioManager.instance.PlayTapSound();
                AdManager.Instance.PlayRewardedVideoAd
                (
                    () =>
                    {
                        // Subtracts 30 minutes (1800 s) once the rewarded ad finishes; a result
                        // below zero makes the next Update generate an order.
                        timeUntilNextOrder -= 1800f;
                        BuildUi();
                        DelaySave();
                    }
                );
            });
        }
    }

    /// <summary>
    /// Does nothing when the tab is closed; otherwise it hides the tab and unpauses the game.
    /// </summary>
    public void CloseUi()
    {
        if (!tabOpen)
        {
            return;
        }
        uiTab.SetActive(false);
        tabOpen = false;
        GameManager.Instance.Paused = false;
        AudioManager.instance.PlaySound(FxClips.Tab_Close);
    }

    void DelaySave()
    {
        // Saves half a second later through Invoke; the string must match ForceSave.
        Invoke("ForceSave", .5f);
    }

    void ForceSave()
    {
        GameManager.Instance.SaveGame();
    }
    #endregion
}

public class OrdersBox : MonoBehaviour, IInteractable
{
    [SerializeField] Orders orders;
    #region IInteractable
    public void Interact()
    {
        orders.BoxTapped();
    }
    #endregion
}

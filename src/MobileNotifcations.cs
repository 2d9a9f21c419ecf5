/*
 * Schedules and cancels device notifications through the UTNotifications Manager, using a fixed id
 * for each kind: 0 for the come-back reminder, 1 for a new order and 2 for an order about to
 * expire. Awake sets the static instance and initialises the manager. Each public method
 * initialises it again if needed before it schedules or cancels. Start clears ids 0 and 1 when the
 * app opens.
 */
using System;
using System.Collections.Generic;
using UTNotifications;
using UnityEngine;

public class MobileNotifcations : MonoBehaviour
{

    public static MobileNotifcations instance;

    // Minimum time to ask player to come back (15 minutes)
    [SerializeField]
    private int minMissYouNotifcationTime = 900;

    // Maximum time to ask player to come back (24 hours)
    [SerializeField]
    private int maxMissYouNotificationTime = 86400;

    // How long till order expires should alert user (2 minutes)
    [SerializeField]
    private int warningOnOrderExprireTime = 120;

    // Use this for initialization
    void Awake()
    {
        instance = this;

        Manager.Instance.Initialize(false);
    }

    private void Start()
    {
        // Cancel app going to background notification
        Manager.Instance.CancelNotification(0);
        Manager.Instance.CancelNotification(1);
    }

    public void Comeback()
    {
        if (!Manager.Instance.Initialized)
            Manager.Instance.Initialize(false);
        // Random.Range with ints excludes the maximum, so with the defaults the delay is 900 to
        // 86,399 seconds.
        Manager.Instance.ScheduleNotification(UnityEngine.Random.Range(minMissYouNotifcationTime, maxMissYouNotificationTime),
        "We miss you!",
        "Libby and the family are ready to keep making clothes!",
        0,
        new Dictionary<string, string>(),
        "comeback",
        -1,
        null);
    }

    public void NewOrder(float time)
    {
        if (!Manager.Instance.Initialized)
            Manager.Instance.Initialize(false);
        Manager.Instance.ScheduleNotification((int)time,
        "New Order Arrived!",
        "A new order has arrived at the Sheep Shop!",
        1,
        new Dictionary<string, string>(),
        "order",
        -1,
        null);
    }

    public void CancelNewOrder()
    {
        if (!Manager.Instance.Initialized)
            Manager.Instance.Initialize(false);
        Manager.Instance.CancelNotification(1);
    }

    public void OrderExpire(float time, string item)
    {
        // Orders with no more than the warning time left get no alert, since the delay would be
        // zero or negative.
        if (time <= warningOnOrderExprireTime)
            return;
        if (!Manager.Instance.Initialized)
            Manager.Instance.Initialize(false);
        // The alert fires the warning time before expiry: an order with 300 seconds left and a
        // 120-second warning is announced after 180 seconds.
        Manager.Instance.ScheduleNotification((int)time - warningOnOrderExprireTime,
        "Order running out!",
        "The order for " + item + " is about to expire!",
        2,
        new Dictionary<string, string>(),
        "order",
        -1,
        null);
    }

    public void CancelOrderExpire()
    {
        if (!Manager.Instance.Initialized)
            Manager.Instance.Initialize(false);
        Manager.Instance.CancelNotification(2);
    }
}

/*
 * ScriptableObject asset holding the tuning numbers that Orders reads through read-only
 * properties: coin bonus range, seconds between orders, seconds allowed per item, amount range,
 * how many recent designs can be ordered, and the GameStats key that unlocks orders.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "OrderSettings.asset", menuName = "Data/Orders Settings")]
public class OrderSettings : ScriptableObject
{

    /// <summary>
    /// Read with Unity's integer Random.Range, whose maximum is exclusive; with both set to 2 the
    /// bonus is always 2.
    /// </summary>
    [SerializeField] int minCoinBonus = 2;
    [SerializeField] int maxCoinBonus = 2;

    [SerializeField] float minTimeBetweenOrders = 50;
    [SerializeField] float maxTimeBetweenOrders = 600;

    /// <summary>
    /// 240 to 270 seconds per item, so a 5-item order gets between 1200 and 1350 seconds.
    /// </summary>
    [SerializeField] float minTimePerDesign = 4 * 60;
    [SerializeField] float maxTimePerDesign = 4.5f * 60;

    /// <summary>
    /// Orders unlock once GameStats holds this key with a value of at least 1.
    /// </summary>
    [SerializeField] string startTakingOrdersFrom = "de_woolunderwear";

    [SerializeField] int orderDiversity = 3;

    /// <summary>
    /// Orders adds 1 to the maximum, so both ends are included: 5 to 10 items.
    /// </summary>
    [SerializeField] int minAmount = 5;
    [SerializeField] int maxAmount = 10;

    public int MinCoinBonus { get { return minCoinBonus; } }
    public int MaxCoinBonus { get { return maxCoinBonus; } }

    public float MinTimeBetweenOrders { get { return minTimeBetweenOrders; } }
    public float MaxTimeBetweenOrders { get { return maxTimeBetweenOrders; } }

    public float MinTimePerDesign { get { return minTimePerDesign; } }
    public float MaxTimePerDesign { get { return maxTimePerDesign; } }

    public string StartTakingOrdersFrom { get { return startTakingOrdersFrom; } }

    public int OrderDiversity { get { return orderDiversity; } }

    public int MinAmount { get { return minAmount; } }
    public int MaxAmount { get { return maxAmount; } }
}

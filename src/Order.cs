/*
 * Serializable record of a customer order: the design and quantity wanted, progress so far, time
 * left and coin bonus.
 */
using UnityEngine;
using Lorlara;

[System.Serializable]
public class Order
{
    /// <summary>
    /// The Design reference is not serialized; in saved data only designId identifies the design.
    /// </summary>
    [System.NonSerialized]
    public Design design;
    public string designId;
    public int amountNeeded, amountMade, coinBonus = 3;
    public float timeRemaining;
    public bool started, completed;

    public Order(Design design,int amount, float time, int coinBonus)
    {
        this.design = design;
        this.amountNeeded = amount;
        this.timeRemaining = time;
        this.coinBonus = coinBonus;
    }
}

using UnityEngine;
using UnityStandIn.Store;
using Lorlara;

/// <summary>
/// Asks the app store for prices and purchases; only a purchase the store reports as paid hands
/// out its pack, buttons or double coins.
/// </summary>
public class IapManager : MonoBehaviour
{
    [SerializeField] private PacksHolder packsHolder;
    [SerializeField] private Shop shop;

    // Buttons given by each button product, in the shop's order.
    [SerializeField] private int[] buttonAmounts;

    private const string packProduct = "pack_";
    private const string buttonsProduct = "buttons_";
    private const string x2CoinsProduct = "coins_x2";
    private const string noPrice = "Unavaliable";

    /// <summary>
    /// price is "Unavaliable" when the store has none.
    /// </summary>
    public bool GetPackPrice(int pack, out string price)
    {
        return GetPrice(packProduct + pack, out price);
    }

    public bool GetButtonsPrice(int index, out string price)
    {
        return GetPrice(buttonsProduct + index, out price);
    }

    /// <summary>
    /// Returns "NULL" when the store has no price.
    /// </summary>
    public string Get2xCoinsPrice()
    {
        string price;
        return AppStore.TryGetPrice(x2CoinsProduct, out price) ? price : "NULL";
    }

    bool GetPrice(string productId, out string price)
    {
        if (AppStore.TryGetPrice(productId, out price))
        {
            return true;
        }
        price = noPrice;
        return false;
    }

    public void BuyPack(int pack)
    {
        // -1 means no pack is on view, and the store sells no such product.
        if (pack < 0) return;
        AppStore.Purchase(packProduct + pack, paid =>
        {
            if (paid) packsHolder.CompletePackPurchase(pack);
            else Debug.Log("Pack purchase failed: " + pack);
        });
    }

    /// <summary>
    /// Wired to the shop's button products.
    /// </summary>
    public void BuyButtons(int index)
    {
        AppStore.Purchase(buttonsProduct + index, paid =>
        {
            if (paid) shop.PurchaseButtons(buttonAmounts[index]);
            else Debug.Log("Buttons purchase failed: " + index);
        });
    }

    /// <summary>
    /// Wired to the shop's double coins button.
    /// </summary>
    public void Buy2xCoins()
    {
        AppStore.Purchase(x2CoinsProduct, paid =>
        {
            if (paid) shop.Buyx2Coins();
            else Debug.Log("Double coins purchase failed.");
        });
    }
}

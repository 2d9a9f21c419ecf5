/*
 * Trades buttons for coins. Reload prices the offer from the designer's most recently unlocked
 * item and enables the button only when enough buttons are held. Buy makes the exchange, then
 * reloads the shop so every offer shows the new balances.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorlara;

public class CoinPurchase : MonoBehaviour {

	[SerializeField] private Designer designer;
	[SerializeField] private Text title;
	private int cost;
	[SerializeField] private int buttonsAmount = 50;
	[SerializeField] private float timesAmount = 12.5f;

    public void Reload() {
		if(!designer) {
			designer = FindObjectOfType<Designer>();
			if(!designer) {
				Debug.LogError("Designer is null.");
			}
		}
		// Example: an item price of 1000 times 12.5 gives 12500 coins, and the int cast drops any
		// fraction.
		cost = (int)(designer.GetPriceOfMostRecentlyUnlockedItem() * timesAmount);
		title.text = NumberDisplay.GetDisplay(cost) + " COINS";
		GetComponent<Button>().interactable = GameManager.Instance.HasButtons(buttonsAmount);
	}

	public void Buy() {
		// The second test catches int overflow, where the sum wraps to a negative number.
		if (GameManager.Instance.Coins + cost >= 2100000000 || GameManager.Instance.Coins + cost < 0) {
			Lorlara.UI.CreateTextPopUp.instance.CreateInstance(GameManager.Instance.GetUserInterface().GetCoinWindowPos(), 3.0f, "MAX COINS!", Vector3.up, 1f, Color.red, 2f);
			return;
		}

		AudioManager.instance.PlaySound(FxClips.Click);

		if (GameManager.Instance.HasButtons(buttonsAmount)) {
			AudioManager.instance.PlaySound(FxClips.SaleComplete);
			GameManager.Instance.SpendButtons(buttonsAmount);
			GameManager.Instance.AddCoins(cost);
		}

        FindObjectOfType<Shop>().ReloadShop();
    }

}

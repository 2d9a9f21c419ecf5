/*
 * Shows one-time item packs and passes purchases to the IAP manager. UpdatePackInfo hides list
 * entries for packs already bought or not yet reached, OpenPack fills the detail window for one
 * pack, and BuyPack forwards the viewed index to the IAP manager. CompletePackPurchase records the
 * pack, grants its buttons, coins and inventory items, and saves. Pack 0 is time-limited: Update
 * counts its saved remaining time down each frame, and once it has run out the pack is added to
 * the purchased list so it disappears. currentViewingPack carries the chosen index from OpenPack
 * to BuyPack.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorlara {
    public class PacksHolder : MonoBehaviour {

		[SerializeField] Pack[] packs;

		[SerializeField] Lorlara.UI.UserInterface ui;

		[SerializeField] private Text timedPackCountdown;

		bool timedPackActive = true;

		[SerializeField] GameObject packsList;
		[SerializeField] GameObject packWindow;
		[SerializeField] Transform packListHolder;

		[SerializeField] CharacterTab characterTab;

		int currentViewingPack = -1;

		[SerializeField] Text titleText;
		[SerializeField] Text buttonsText;
		[SerializeField] Text coinsText;
		[SerializeField] Text chocolateText;
		[SerializeField] Text coffeeText;
		[SerializeField] Text bananaText;
		[SerializeField] Text priceText;

		[SerializeField] Button button;

		[SerializeField] IapManager iap;

		private void Start() {
			UpdatePackInfo();
        }

		void UpdatePackInfo() {

			// Expiry adds index 0 to the purchased list, so the hiding loop below treats the timed
			// pack like a bought one.
			if (!GameManager.Instance.PurchasedPacks.Contains(0) && GameManager.Instance.Persistence.Save.timeLeftToBuyLtiap < 0) {
				Debug.Log("Removing timed pack");
				timedPackActive = false;
				GameManager.Instance.PurchasedPacks.Add(0);
			}

			int removedPacks = 0;

			// Child i of packListHolder is matched to pack index i, so the list order must follow
			// the packs array.
			for (int i = 0; i < packListHolder.transform.childCount; i++) {
				if (GameManager.Instance.PurchasedPacks.Contains(i)) {
					packListHolder.GetChild(i).gameObject.SetActive(false);
					removedPacks++;
				}
			}

			// Packs 2 to 4 unlock in a chain: each stays hidden until the pack before it, or the
			// pack itself, is in the purchased list. For example, with only pack 1 bought, child 2
			// shows while children 3 and 4 stay hidden.
			if (!GameManager.Instance.PurchasedPacks.Contains(1) && !GameManager.Instance.PurchasedPacks.Contains(2)) {
				packListHolder.GetChild(2).gameObject.SetActive(false);
				removedPacks++;
			}

			if (!GameManager.Instance.PurchasedPacks.Contains(2) && !GameManager.Instance.PurchasedPacks.Contains(3)) {
				packListHolder.GetChild(3).gameObject.SetActive(false);
				removedPacks++;
			}

			if (!GameManager.Instance.PurchasedPacks.Contains(3) && !GameManager.Instance.PurchasedPacks.Contains(4)) {
				packListHolder.GetChild(4).gameObject.SetActive(false);
				removedPacks++;
			}

			// When all children but one have been hidden, child 0 is hidden as well.
			if (removedPacks == packListHolder.transform.childCount - 1) {
				packListHolder.GetChild(0).gameObject.SetActive(false);
			}

		}

        void Update() {

			timedPackCountdown.text = NumberDisplay.GetTimeFormat(GameManager.Instance.Persistence.Save.timeLeftToBuyLtiap, false);

			// The countdown is drawn before the decrement and keeps falling below zero, which is
			// the negative value UpdatePackInfo tests for.
			GameManager.Instance.Persistence.Save.timeLeftToBuyLtiap -= Time.deltaTime;
		}


		public void OpenPack(int pack) {

			// Refreshing first catches a timed pack that expired while this object was shown, and
			// a pack already in the purchased list leaves the window closed.
			UpdatePackInfo();

			ui.CloseTabs();
			packWindow.SetActive(false);

			if (GameManager.Instance.PurchasedPacks.Contains(pack))
				return;


			titleText.text = packs[pack].packName;
			buttonsText.text = " +" + packs[pack].buttons;
			coinsText.text = " +" + NumberDisplay.GetDisplay(packs[pack].coins);
			chocolateText.text = " +" + packs[pack].chocolateBars;
			coffeeText.text = " +" + packs[pack].coffee;
			bananaText.text = " +" + packs[pack].bananas;

			string price;
			// The out parameter sets price in both branches; the buy button is enabled only when
			// the IAP manager reports a price.
			if (iap.GetPackPrice(pack, out price)) {
				button.interactable = true;
			} else {
				button.interactable = false;
			}
			priceText.text = price;

			currentViewingPack = pack;

			packWindow.SetActive(true);
		}

		public void SetPacks(bool on) {
			UpdatePackInfo();
		}

		public void BuyPack() {

			// If the viewed pack was bought in the meantime, the window just closes.
			if (GameManager.Instance.PurchasedPacks.Contains(currentViewingPack)) {
				packWindow.SetActive(false);
				return;
			}


			iap.BuyPack(currentViewingPack);
		}

		/// <summary>
		/// Takes the bought pack's index. Adding it to the purchased list before UpdatePackInfo
		/// hides its entry and can reveal the next pack in the chain.
		/// </summary>
		public void CompletePackPurchase(int chosenPack) {

			GameManager.Instance.PurchasedPacks.Add(chosenPack);
			UpdatePackInfo();

			GameManager.Instance.AddButtons(packs[chosenPack].buttons);
			GameManager.Instance.AddCoins(packs[chosenPack].coins);

			// Each item count is granted one inventory item per unit, one call each.
			for (int i = 0; i < packs[chosenPack].chocolateBars; i++) {
				characterTab.AddItemToInventory("bo_chocolatered");
			}
			for (int i = 0; i < packs[chosenPack].coffee; i++) {
				characterTab.AddItemToInventory("bo_drinkyellow");
			}
			for (int i = 0; i < packs[chosenPack].bananas; i++) {
				characterTab.AddItemToInventory("bo_bananas");
			}

			packWindow.SetActive(false);

			// Saving after all grants stores the purchase record together with its rewards.
			GameManager.Instance.SaveGame();

		}

	}
}

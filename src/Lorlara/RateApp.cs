/*
 * Counts app launches in PlayerPrefs and can show a rate window, unless the player has already
 * rated. The window appears once the launch count reaches a threshold and a required item stat is
 * above zero. Rating opens the store page and pays coins and buttons, while Later pushes the
 * threshold further out.
 */
using UnityEngine;

namespace Lorlara
{
	public class RateApp : MonoBehaviour
	{
		[SerializeField]
		GameObject rateMyAppWindow;
		int opens = 0;
		[SerializeField]
		int timesToOpen = 5;
		[SerializeField]
		string minItemUnlocked = "de_woolunderwear";
		[SerializeField]
		int moneyToGet = 5000;
		[SerializeField]
		int buttonsToGet = 50;
		bool rated;

		string androidUrl = "market://details?id=com.example.LorlaRa";
		string iosUrl = "itms-apps://itunes.apple.com/app/idcom.example.Lorlara";
		void Awake()
		{
			// Saved values replace the inspector defaults, so a threshold raised by Later carries
			// over to later launches.
			if (PlayerPrefs.HasKey("timesToOpen"))
				timesToOpen = PlayerPrefs.GetInt("timesToOpen");
			if (PlayerPrefs.HasKey("opens"))
				opens = PlayerPrefs.GetInt("opens");
			if(PlayerPrefs.HasKey("rated"))
				rated = PlayerPrefs.GetInt("rated") == 1? true: false;

			// The count goes up on every Awake, so the first launch stores 1, and with the
			// defaults the window can first appear on the fifth launch.
			opens++;
			PlayerPrefs.SetInt("opens", opens);
		}

		public void CheckToRate()
		{
			if(!rated && opens >= timesToOpen)
				if(GameStats.ContainsInt(minItemUnlocked) && GameStats.GetInt(minItemUnlocked) > 0)
					BringUpRateMyApp();
		}

		void BringUpRateMyApp()
		{
			Debug.Log("Rating...");

			rateMyAppWindow.SetActive(true);
		}

		public void RateTheApp()
		{
			Application.OpenURL(androidUrl);
			rated = true;
			PlayerPrefs.SetInt("rated", rated? 1 : 0);

			rateMyAppWindow.SetActive(false);

			GameManager.Instance.AddCoins(moneyToGet, false);
			GameManager.Instance.AddButtons(buttonsToGet);
			AudioManager.instance.PlaySound(FxClips.SaleComplete, 0f, 1f, 1f);
		}

		public void Later()
		{
			// Adds the current count to the threshold. For example, a threshold of 5 at launch 6
			// becomes 11, so the prompt waits about as many launches again.
			timesToOpen += opens;
			PlayerPrefs.SetInt("timesToOpen", timesToOpen);

			rateMyAppWindow.SetActive(false);
		}
	}
}

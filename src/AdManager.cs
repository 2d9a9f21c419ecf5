/*
 * Rations video ads through a bank of ad credits kept in the save: each shown ad spends one
 * credit, and a coroutine gives it back after the cooldown. Start loads the bank from the save and
 * starts one refill coroutine per missing credit. Init then polls the ads service until it is
 * initialized and the rewarded placement is ready. Both play methods set GameManager's watchingAd
 * flag before showing. The rewarded path keeps the caller's callback in one field, which
 * RewardedVideoAdResult runs only when the ad finished. Instance is assigned in Awake.
 */
using System;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine;
using Lorlara;

public class AdManager : MonoBehaviour
{
    private static AdManager instance;
    public static AdManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Upper bound of credits that Start refills towards; e.g. with 4 and a saved bank of 1, Start
    /// queues three refills.
    /// </summary>
    [SerializeField] private int maxAdBank = 4;
    /// <summary>
    /// Seconds before a spent credit returns. Awake reads it once into waitForCoolDown, so a later
    /// change has no effect on refills.
    /// </summary>
    [SerializeField] private float cooldownTime = 90;

    private string gameID = "YOUR_UNITY_ADS_GAME_ID";
    /// <summary>
    /// Holds one pending reward only; a second rewarded ad shown before the first reports replaces
    /// the earlier callback.
    /// </summary>
    private Action rewardedVideoAdCallback;
    /// <summary>
    /// Backed by the save, so credits survive restarts, but running cooldowns do not; Start
    /// re-queues them with a full cooldown.
    /// </summary>
    private int adBank
    {
        get { return GameManager.Instance.Persistence.Save.adBank; }
        set { GameManager.Instance.Persistence.Save.adBank = value; }
    }

    private WaitForSeconds waitForCoolDown;

    #region MONOBEHAVIOUR
    private void Awake()
    {
        instance = this;
        // One WaitForSeconds instance is shared by every RemoveAdFromBank coroutine.
        waitForCoolDown = new WaitForSeconds(cooldownTime);
    }

    private void Start()
    {
        // -1 marks a save that never held a bank, which starts full.
        if (adBank == -1)
        {
            adBank = maxAdBank;
        }

        // Example: maxAdBank 4, adBank 1 gives i = 1, 2, 3, three refills passing false so the
        // bank is not lowered again.
        for (int i = adBank; i < maxAdBank; i++)
        {
            StartCoroutine(RemoveAdFromBank(false));
        }

        if (!Advertisement.isSupported)
        {
            Debug.LogWarning("NOT SUPPORTED!");
        }

        StartCoroutine(Init());
    }
    #endregion

    #region CORE

    private IEnumerator Init()
    {
        Debug.Log("ADS: init starting...");
        // The second argument is the test-mode flag, off here.
        Advertisement.Initialize(gameID, false);
        // Polls every half second with no time limit; the coroutine only logs and has no effect on
        // playback.
        while (!Advertisement.isInitialized)
        {
            yield return new WaitForSeconds(.5f);
        }
        Debug.Log("ADS: init complete. Waiting for ads to be ready.");

        while (!Advertisement.IsReady("rewardedVideo"))
        {
            yield return new WaitForSeconds(.5f);
        }
        Debug.Log("ADS: Ad ready!");
    }

    private IEnumerator RemoveAdFromBank(bool removeAdBankPoint)
    {
        // false leaves the bank as it is, for credits already spent before a restart.
        adBank -= removeAdBankPoint ? 1 : 0;
        Debug.Log("One ad removed from bank, it will come back in " + cooldownTime + " seconds.");
        yield return waitForCoolDown;
        Debug.Log("1 Ad has been added to the bank.");
        adBank++;
    }

    public bool CanPlayVideoAd()
    {
        return adBank > 0;
    }

    /// <summary>
    /// Regular old ad that doesnt give reward. You can skip it.
    /// </summary>
    public bool PlayVideoAd()
    {
        if (adBank < 1)
        {
            Debug.LogWarning("Can't play video ad, ad bank is empty.");
            return false;
        }

        // IsReady with no argument checks the default placement, not "rewardedVideo".
        if (!Advertisement.IsReady())
        {
            Debug.Log("Advert not ready.");
            return false;
        }

        GameManager.Instance.watchingAd = true;
        Advertisement.Show();
        // The credit is spent only after Show has been called.
        StartCoroutine(RemoveAdFromBank(true));
        return true;
    }

    /// <summary>
    /// Ads that gives rewards, cannot skip.
    /// </summary>
    public bool PlayRewardedVideoAd(Action adCompleted, bool overrideAdBank = false)
    {
        // Returns false without touching the bank or the callback.
        if (!Advertisement.isSupported)
        {
            Debug.Log("Ads not supported.");
            return false;
        }

        // Initialization is started but not awaited; the readiness check below still decides
        // whether the ad shows.
        if (!Advertisement.isInitialized)
        {
            Debug.Log("Ads not initlized... trying to initlize now.");
            Advertisement.Initialize(gameID, false);
        }

        if (!Advertisement.IsReady("rewardedVideo"))
        {
            Debug.Log("Advert not ready.");
            return false;
        }

        // Stored before Show so the result handler can find it.
        rewardedVideoAdCallback = adCompleted;
        GameManager.Instance.watchingAd = true;
        Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = RewardedVideoAdResult });

        // The rewarded path never checks the bank; overrideAdBank only decides whether a credit is
        // spent.
        if (!overrideAdBank)
        {
            StartCoroutine(RemoveAdFromBank(true));
        }       
        return true;
    }

    #endregion

    #region CALLBACK
    /// <summary>
    /// Receives the result through ShowOptions.resultCallback of the rewarded ad.
    /// </summary>
    private void RewardedVideoAdResult(ShowResult result)
    {
        switch (result)
        {
            // Any unknown result is handled as Failed; on Failed or Skipped the callback stays
            // stored until the next rewarded ad replaces it.
            default:
            case ShowResult.Failed:
                Debug.Log("Advert failed.");
                break;

            case ShowResult.Skipped:
                Debug.Log("Advert skipped.");
                break;

            case ShowResult.Finished:
                Debug.Log("Advert finished.");
                if (rewardedVideoAdCallback != null)
                {
                    rewardedVideoAdCallback.Invoke();
                    // Cleared after running so a later Finished result cannot grant the same
                    // reward twice.
                    rewardedVideoAdCallback = null;
                }
                break;
        }
    }
    #endregion
}

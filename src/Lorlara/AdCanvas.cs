/*
 * Offers a timed double boost: a button appears once a named stat exists, opens a window where a
 * rewarded ad grants the boost, and a notification shows while it runs. The boost flag lives only
 * in this component, while GameManager receives the remaining time and a save both when the boost
 * starts and when it ends.
 */
using Lorlara.Characters;
using System.Collections;
using UnityEngine;

namespace Lorlara
{
    public class AdCanvas : MonoBehaviour
    {
        [SerializeField] private GameObject boostButton;

        [SerializeField] private GameObject boostScreen;

        [SerializeField] private GameObject boostOnNotification;

        private bool boostActive;

        /// <summary>
        /// Stat key that must exist in GameStats before the offer appears.
        /// </summary>
        private string conditionForBoost = "researched_de_woolshorts";

        /// <summary>
        /// Boost length in seconds, 7200 being two hours.
        /// </summary>
        private const float boostTimer = 7200f;


        private void Start()
        {
            CheckCondition();
        }

        public void CheckCondition()
        {
            // Button stays hidden while the stat is missing, the window is open, a boost runs or
            // the notification shows.
            if (!GameStats.ContainsInt(conditionForBoost) || boostScreen.activeInHierarchy || boostActive || boostOnNotification.activeInHierarchy || boostOnNotification.activeInHierarchy)
            {
                boostButton.SetActive(false);
            }
            else
            {
                boostButton.SetActive(true);
            }
        }

        public void OpenBoostWindow()
        {
            GameManager.Instance.GetUserInterface().CloseTabs();
            boostButton.SetActive(false);
            boostOnNotification.SetActive(false);
            boostScreen.SetActive(true);
        }

        public void CloseBoostWindow()
        {
            boostScreen.SetActive(false);
            boostButton.SetActive(!boostActive);
            boostOnNotification.SetActive(boostActive);
        }

        public void WatchAdForBoost()
        {           
            // true skips the ad bank, so the offer works even with no credits; the reward runs
            // only on a finished ad.
            AdManager.Instance.PlayRewardedVideoAd(() =>
            {
                ActivateBoost(boostTimer);
                
            }
                , true);
            // Closes at once, before the ad result; boostActive is still false, so the button
            // shows until the reward activates the boost.
            CloseBoostWindow();
        }

        public void ActivateBoost(float time)
        {
            boostButton.SetActive(false);
            boostOnNotification.SetActive(true);
            boostScreen.SetActive(false);

            Debug.Log($"Activating 2x boost for {time} seconds.");
            boostActive = true;
            GameManager.Instance.SetBoostTimeRemaining(time);
            // WaitForSeconds counts scaled game time, so the boost ends after time seconds of
            // play.
            StartCoroutine(Boost(new WaitForSeconds(time)));
            GameManager.Instance.SaveGame();
        }

        /// <summary>
        /// After the wait, clears the flag, restores the button, hides the notification and saves.
        /// </summary>
        private IEnumerator Boost(WaitForSeconds boostTime)
        {
            yield return boostTime;
            boostActive = false;
            boostButton.SetActive(true);
            boostOnNotification.SetActive(false);
            GameManager.Instance.SaveGame();
        }
    }
}

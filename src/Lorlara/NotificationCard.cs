/*
 * A notification card that glides toward a target position every frame with SmoothDamp. SetUpCard
 * fills in the icon and text, places the card, and starts Decay on the GameManager, so the timer
 * runs on that object rather than on the card. Decay waits half of decayTime, sends the card to
 * offScreenPos and marks it as decaying. After twice smoothTime it asks NotificationsManager to
 * remove the card. With both times at 1, the card leaves after 0.5 s and is removed 2 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lorlara
{
    public class NotificationCard : MonoBehaviour
    {

        public Image icon;
        public Text info;
        public Button button;
        public float smoothTime = 1.0f, decayTime = 1.0f;
        public Vector3 offScreenPos;

        private Vector3 targetPos;
        private Vector3 rVelocity;
        private bool isDecay;

        private WaitForSeconds waitForSmoothTime;

        public bool IsDecay()
        {
            return isDecay;
        }

        public void SetUpCard(Sprite icon, string info, Vector3 startTatget)
        {
            UpdateIcon(icon);
            UpdateInfo(info);
            this.transform.localPosition = startTatget;

            waitForSmoothTime = new WaitForSeconds(smoothTime * 2.0f);
            GameManager.Instance.StartCoroutine(Decay(new WaitForSeconds(decayTime * 0.5f)));
        }

        public void UpdateIcon(Sprite newIcon)
        {
            this.icon.sprite = newIcon;
        }

        public void UpdateInfo(string newInfo)
        {
            this.info.text = newInfo;
        }

        public void UpdateTarget(Vector3 newTarget)
        {
            this.targetPos = newTarget;
        }

        void Update()
        {
            // rVelocity carries the current speed from frame to frame, which SmoothDamp needs in
            // order to ease smoothly.
            this.transform.localPosition = Vector3.SmoothDamp(this.transform.localPosition, targetPos, ref rVelocity, smoothTime);
        }

        IEnumerator Decay(WaitForSeconds timer)
        {
            yield return timer;

            UpdateTarget(offScreenPos);
            isDecay = true;

            yield return waitForSmoothTime;

            NotificationsManager.instance.RemoveNotification(this);
        }
    }
}

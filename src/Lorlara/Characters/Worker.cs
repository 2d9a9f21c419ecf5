using System.Collections;
using Lorlara.Alerts;
using Lorlara.Characters;
using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// The family member at a station. With a work per second above 0 it works by itself, one
    /// unit of work every 1/Wps seconds; taps on the station add to that.
    /// </summary>
    public class Worker : MonoBehaviour
    {
        [SerializeField] private TaskProgressBar progressBar;
        [SerializeField] private SpeechBubble speechBubble;
        [SerializeField] private Animator animator;

        private Station station;
        private bool working;
        private float workTimer;

        private float baseWps;
        private float priceIncrease;
        private float speedBoost;
        private float qualityBoost;

        private float wps;
        private float qualityModifer;

        /// <summary>
        /// Work per second: the level's rate, raised by the speed boosts (in percent).
        /// </summary>
        public float Wps
        {
            get { return wps; }
        }

        /// <summary>
        /// Percent added to sale prices: the level's price increase plus the quality boosts.
        /// </summary>
        public float QualityModifer
        {
            get { return qualityModifer; }
        }

        public TaskProgressBar ProgressBar
        {
            get { return progressBar; }
        }

        public Station Station
        {
            get { return station; }
        }

        public TaskProgressBar GetProgressBar()
        {
            return progressBar;
        }

        private void Awake()
        {
            progressBar.AssignWorker(this);
        }

        public void AssignStation(Station station)
        {
            this.station = station;
        }

        private void Update()
        {
            if (!working || wps <= 0)
            {
                return;
            }

            workTimer += Time.deltaTime;
            while (working && workTimer >= 1 / wps)
            {
                workTimer -= 1 / wps;
                station.AutoProgressWork();
            }
        }

        public void StartWork()
        {
            working = true;
            workTimer = 0;
        }

        public void FinishWork()
        {
            working = false;
            PlayWorkAnimation(false);
        }

        public void SetProgress(int current, int needed)
        {
            progressBar.SetProgress(current, needed);
        }

        public void Tapped()
        {
            animator.SetTrigger("Tap");
        }

        public void HoldItem()
        {
            animator.Play("Hold");
        }

        public void PlayWorkAnimation(bool play)
        {
            animator.Play(play ? "Work" : "Idle");
        }

        public void PlayWorkAnimationForTime(float time)
        {
            StartCoroutine(WorkAnimationForTime(time));
        }

        private IEnumerator WorkAnimationForTime(float time)
        {
            PlayWorkAnimation(true);
            yield return new WaitForSeconds(time);
            PlayWorkAnimation(false);
        }

        /// <summary>
        /// Shows the station's icon and the item in the speech bubble; waiting adds the
        /// can't-continue mark, for a worker held up by a full next station.
        /// </summary>
        public void Talk(Sprite hudIcon, Sprite itemIcon, bool waiting)
        {
            speechBubble.StartSpeechBubble(hudIcon, itemIcon, waiting ? GameManager.Instance.CantContinueHudIcon : null);
        }

        public void StopTalking()
        {
            speechBubble.StopSpeechBubble();
        }

        public void UpdateWorkStats(float wps, float priceIncrease, int level)
        {
            baseWps = wps;
            this.priceIncrease = priceIncrease;
            progressBar.SetLevel(level);
            CalculateStats();
        }

        public void UpdateBoostAmounts(float wps, float speedBoost, float qualityBoost)
        {
            baseWps = wps;
            this.speedBoost = speedBoost;
            this.qualityBoost = qualityBoost;
            CalculateStats();
        }

        private void CalculateStats()
        {
            wps = baseWps * (1 + speedBoost / 100f);
            qualityModifer = priceIncrease + qualityBoost;
        }
    }
}

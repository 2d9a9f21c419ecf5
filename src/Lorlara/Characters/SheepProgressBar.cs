/*
 * Shows one sheep's work progress. SetProgress supplies current and maximum work plus a rate, and
 * Update then moves the fill on from elapsed time instead of waiting for new values. Each frame
 * also refreshes the level label, the affordability arrow and the skip widgets, and turns the
 * remaining seconds into a button price. SkipUsingButtons charges that price to make the sheep
 * grow instantly. AssignWorker supplies the sheep and wool type that these calls rely on.
 */
using Lorlara.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lorlara.Characters
{
    public class SheepProgressBar : MonoBehaviour
    {
        [SerializeField] private GameObject bar;
        [SerializeField] private Image fill;

        [SerializeField] private GameObject skipRoot;
        [SerializeField] private Text progressBarText;
        [SerializeField] private Text levelDisplay;
        [SerializeField] private Toggle toggle;

        [SerializeField] private GameObject skipWithVideoAdButton;

        /// <summary>
        /// Static, so one assignment shows or hides the skip widgets on every bar at its next
        /// Update.
        /// </summary>
        public static bool showSkips = true;

        [SerializeField] private Text buttonsCostText;

        [SerializeField] private Image arrow;

        private float curFill;
        private float maxFill;

        private float moveSpeed;
        private bool progressing;

        private float timeLeft;
        private int goldForNextUpgrade;
        private int buttonsNeededToSkipWork = 20;
        private float progressBarRange;
        private float timeToFill;

        private float workPerSec;

        private WoolType woolType;                //All queues will be asigned correct Wool Types for levels

        private Sheep assignedSheep;

        public Button levelButton;

        private WaitForSeconds removeTimer;

        /// <summary>
        /// Starts true like showSkips, so ShowSkips runs only after the flag changes.
        /// </summary>
        private bool showSkipLastFrame = true;

        private void ShowSkips(bool show)
        {
            skipRoot.SetActive(show);
        }

        private void Awake()
        {
            moveSpeed = GameManager.Instance.Settings.ProgressSliderProgressSpeed;
            bar.SetActive(false);
            fill.fillAmount = 0;
        }

        private void Start()
        {
            // Delay used by RemoveBar, five times the progress speed setting.
            removeTimer = new WaitForSeconds(GameManager.Instance.Settings.ProgressSliderProgressSpeed * 5);
        }

        public void SetProgress(float cur, float max, float wps)
        {
            if (!progressing)
            {
                curFill = 0;
            }
            progressing = true;

            // Stops pending coroutines such as RemoveBar so they cannot hide the bar just shown.
            StopAllCoroutines();

            bar.gameObject.SetActive(true);

            curFill = cur;
            maxFill = max;
            workPerSec = wps;


            // Seconds to fill the whole bar; with wps of 0 this is infinite, so the fill stops
            // moving and the text shows cur/max instead.
            timeToFill = maxFill / wps;
            // Fraction done; e.g. cur 30, max 120, wps 2 gives timeToFill 60 s and range 0.25.
            progressBarRange = curFill / maxFill;
        }

        public void ShowBar(bool show)
        {
            bar.SetActive(show);
        }

        private void Update()
        {
            levelDisplay.text = (SheepManager.instance.GetSheepLevel(woolType) + 1).ToString();

            arrow.enabled = SheepManager.instance.CanAffordNextLevel(woolType);

            if (showSkips != showSkipLastFrame)
            {
                ShowSkips(showSkips);
            }

            showSkipLastFrame = showSkips;

            if (!progressing)
            {
                return;
            }

            // Remaining seconds by interpolation; with the example above, Lerp(60, 0, 0.25) is 45.
            timeLeft = Mathf.Lerp(timeToFill, 0, progressBarRange);
            timeLeft = Mathf.RoundToInt(timeLeft);
            string timeLeftFormated = NumberDisplay.GetTimeFormat(timeLeft, true);
            progressBarText.text = workPerSec <= 0 ? curFill + "/" + maxFill : timeLeftFormated;
            fill.fillAmount = progressBarRange;

            if (progressBarRange < 1)
            {
                // Adds deltaTime / timeToFill each frame; from 0.25 the bar reaches 1 after 45 s.
                progressBarRange += Time.deltaTime / timeToFill;
            }

            // Only values from SetProgress end the bar, not the local fill reaching 1, so a full
            // bar stays until new values arrive.
            if (curFill >= maxFill)
            {
                progressing = false;
                bar.gameObject.SetActive(false);
            }

            // Recomputed every frame so the price shown and the price spent follow the current
            // remaining time.
            buttonsNeededToSkipWork = GameManager.Instance.TimeToButtons(timeLeft);
            buttonsCostText.text = buttonsNeededToSkipWork.ToString();

            skipWithVideoAdButton.SetActive(false);
        }

        private IEnumerator RemoveBar()
        {
            yield return removeTimer;
            bar.gameObject.SetActive(false);
        }

        // Tells the progess bar who it is displaying for
        public void AssignWorker(Sheep worker)
        {
            assignedSheep = worker;
            woolType = assignedSheep.GetWoolType();

            // Each call adds two more listeners, so repeat calls repeat the shop opening.
            levelButton.onClick.AddListener(delegate
            {
                GameManager.Instance.GetUserInterface().OpenShop();
            });

            Shop shop = GameManager.Instance.GetUserInterface().GetShop();

            // Runs after the first listener, switching the shop opened above to tab 1.
            levelButton.onClick.AddListener(delegate {
                shop.ChangeTab(1);
            });
        }

        public void SkipUsingAd()
        {
        }

        public void SkipUsingButtons()
        {
            Debug.Log("Skipping queue with buttons.");

            // With too few buttons nothing happens and no message is shown.
            if (GameManager.Instance.HasButtons(buttonsNeededToSkipWork))
            {
                CreateTextPopUp.instance.CreateInstance(transform.position, 3, "Timer Skipped!", Vector3.up, 1, Color.green, 2, true, Color.gray, 0.1f);
                assignedSheep.InstaGrow();
                GameManager.Instance.SpendButtons(buttonsNeededToSkipWork);
                toggle.ToggleState();
            }
        }
    }
}

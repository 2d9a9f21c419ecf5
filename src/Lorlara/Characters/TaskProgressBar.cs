using Lorlara.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Lorlara.Characters
{
    /// <summary>
    /// The bar over a family member: the progress of the current work, a skip for buttons, and
    /// the level icon that opens the character window.
    /// </summary>
    public class TaskProgressBar : MonoBehaviour
    {
        public static bool showSkips = true;

        public OpenCharacterWindow charWindow;

        [SerializeField] private GameObject bar;
        [SerializeField] private Image fill;

        /// <summary>
        /// The level icon: tagged "LevelIcon", a grandchild of this object.
        /// </summary>
        [SerializeField] private Button levelIcon;
        [SerializeField] private Text levelText;

        [SerializeField] private GameObject skipRoot;
        [SerializeField] private Button skipButton;
        [SerializeField] private Text skipCostText;

        private Worker worker;
        private int skipCost;
        private bool progressing;

        private void Awake()
        {
            bar.SetActive(false);
            skipRoot.SetActive(false);
            levelIcon.onClick.AddListener(charWindow.Interact);
            skipButton.onClick.AddListener(SkipUsingButtons);
        }

        private void Update()
        {
            skipRoot.SetActive(progressing && showSkips && PlayerProgression.instance.AllowSkipping);
        }

        public void AssignWorker(Worker worker)
        {
            this.worker = worker;
        }

        /// <summary>
        /// Shows the bar while current is below needed. Skipping costs buttons for the time the
        /// worker would still need.
        /// </summary>
        public void SetProgress(int current, int needed)
        {
            progressing = current < needed;
            bar.SetActive(progressing);
            fill.fillAmount = (float)current / needed;

            float timeLeft = worker.Wps > 0 ? (needed - current) / worker.Wps : needed - current;
            skipCost = GameManager.Instance.TimeToButtons(timeLeft);
            skipCostText.text = skipCost.ToString();
        }

        public void SetLevel(int level)
        {
            levelText.text = level.ToString();
        }

        public void ShowLevelIcon(bool show = true)
        {
            levelIcon.gameObject.SetActive(show);
        }

        public Button GetLevelUpButton()
        {
            return levelIcon;
        }

        /// <summary>
        /// Completes the current work at once, if the player has the buttons.
        /// </summary>
        public void SkipUsingButtons()
        {
            if (!progressing || !showSkips)
            {
                return;
            }

            if (GameManager.Instance.SpendButtons(skipCost))
            {
                worker.Station.ForceCompleteWork();
                CreateTextPopUp.instance.CreateInstance(transform.position, 3, "Work Skipped!", Vector3.up, 1, Color.green, 2, true, Color.gray, 0.1f);
            }
        }
    }
}

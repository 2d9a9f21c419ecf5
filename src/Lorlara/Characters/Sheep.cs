using UnityEngine;

namespace Lorlara.Characters
{
    /// <summary>
    /// Grows its wool on a timer from its level's row and is sheared with a tap once grown.
    /// </summary>
    public class Sheep : MonoBehaviour, IInteractable
    {
        [SerializeField] private WoolType woolType;
        [SerializeField] private SheepProgressBar progressBar;
        [SerializeField] private GameObject grownWool;

        public int level;

        // Cleared by the tutorial while it locks shearing.
        public static bool allowShearing = true;

        private float growTime;
        private float timeGrowing;
        private bool grown;

        private void Start()
        {
            progressBar.AssignWorker(this);
            StartGrowing();
        }

        private void Update()
        {
            if (grown)
            {
                return;
            }

            timeGrowing += Time.deltaTime;
            if (timeGrowing >= growTime)
            {
                Grow();
            }
        }

        /// <summary>
        /// The grow time is read from the current level's row, so an upgrade counts from the next
        /// growth.
        /// </summary>
        private void StartGrowing()
        {
            grown = false;
            timeGrowing = 0;
            growTime = SheepManager.instance.GetSheepData(woolType, level).Growtime;
            grownWool.SetActive(false);
            progressBar.SetProgress(0, growTime, 1);
        }

        private void Grow()
        {
            grown = true;
            grownWool.SetActive(true);
            // cur equal to max lets the bar close itself on its next update.
            progressBar.SetProgress(growTime, growTime, 1);
            AudioManager.instance.PlaySound(FxClips.Sheep_GrowWool);
        }

        public void InstaGrow()
        {
            if (!grown)
            {
                Grow();
            }
        }

        public WoolType GetWoolType()
        {
            return woolType;
        }

        public void Interact()
        {
            if (!grown || !allowShearing || !PlayerProgression.instance.AllowingSheeringOfSheep)
            {
                return;
            }

            int amount = SheepManager.instance.GetSheepData(woolType, level).Woolamount;
            AudioManager.instance.PlaySound(FxClips.Sheep_Cut);
            GameManager.Instance.AddWool(woolType, amount);
            AchievementManager.instance.UpdatedValues(AchievementValues.Wool, amount, true);
            StartGrowing();
        }
    }
}

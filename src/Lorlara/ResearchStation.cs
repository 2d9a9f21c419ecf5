/*
 * Runs a research station: taps while it works advance the research, and taps while idle either
 * start the next queued item or open the designer. When research finishes, the design is marked
 * researched, the designer UI is refreshed and a notification is raised that opens the designer
 * when clicked. The tap that opens the designer is limited by its own one-second cooldown.
 */
using Lorlara.FX;
using Lorlara.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Lorlara
{
    public class ResearchStation : Station
    {
        [SerializeField]
        AdCanvas adCavnas;
        float cooldownOnDesignerTap = 1f;
        /// <summary>
        /// Compared against cooldownOnDesignerTap; it is reset to 0 at Start, after each designer
        /// attempt and after each finished research, so a designer tap right after these is
        /// ignored.
        /// </summary>
        TimeSince lastDesignerTap;

        private void Start()
        {
            waitForThrow = new WaitForSeconds(GameManager.Instance.Settings.ItemThrowTime);
            waitForCheckDelay = new WaitForSeconds(GameManager.Instance.Settings.StationFreeCheckDelay);
            waitForAnim = new WaitForSeconds(GameManager.Instance.Settings.StationAnimationPlayTime);

            lastDesignerTap = 0;
        }

        public override void Interact()
        {
            if (working && timeSinceLastTap >= GameManager.Instance.Settings.CharacterTapCooldown)
            {
                TapWork();

                // TapWork can bring currentTaps up to neededTaps; the tap effect is skipped on
                // that final tap.
                if (currentTaps < neededTaps)
                {
                    FXPooling.instance.CallEffect(FXType.Tap, activeWorker.transform.position);
                }
                timeSinceLastTap = 0;

                activeWorker.Tapped();

                AchievementManager.instance.UpdatedValues(AchievementValues.Taps, 1f, true);
            }
            else if (IsIdle() && Station.StationQueue(stationType).Count >= 1)
            {
                // Pulling queued work takes priority over opening the designer while the station
                // is idle.
                TakeWorkFromQueue();
            }
            else
            {
                // Also reached while working but inside the tap cooldown; IsIdle then fails, so
                // nothing happens. The timer resets even when progression does not allow opening
                // the designer.
                if (IsIdle() && lastDesignerTap > cooldownOnDesignerTap)
                {
                    if (PlayerProgression.instance.AllowPressingOnMother)
                    {
                        GameManager.Instance.OpenDesigner();
                    }
                    lastDesignerTap = 0;
                }
            }

        }

        protected override void FinishWork(ActiveDesign design)
        {

            // The base work is finished before research completes and the designer is refreshed.
            base.FinishWork(design);

            design.Design.CompleteResearch();
            GameManager.Instance.RefreshDesigner();

            NotificationsManager.instance
                .CallNotification(design.Design.Icon, "Researched " + design.Design.Title)
                .onClick.AddListener(() => {
                    GameManager.Instance.GetUserInterface().OpenDesigner();
                });

            AudioManager.instance.PlaySound(FxClips.ResearchComplete);
            design.Researched();
            lastDesignerTap = 0;

            if (adCavnas)
            {
                adCavnas.CheckCondition();
            }
        }

        protected override void ShowTapNotification(bool show)
        {
            // Only shows a prompt; a false value leaves any existing prompt alone.
            if (show)
            {
                GameManager.Instance.PromptTouch(gameObject, workerSpawnpoint.position, false, null);
            }
            else
            {

            }
        }


    }
}

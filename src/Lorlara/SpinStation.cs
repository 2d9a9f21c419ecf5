/*
 * Runs the production station that draws from GameManager's production queue instead of a station
 * queue. Taps while working advance the work. A tap while idle takes the next item and pops up the
 * current tap boost, and other idle taps may open the designer. After each finished item the
 * station pauses for GrandpaYieldBetweenWork, ignoring taps, then calls AutoInteract so work
 * continues by itself while the queue has items.
 */
using Lorlara.FX;
using Lorlara.UI;
using System.Collections;
using UnityEngine;

namespace Lorlara
{
    public class SpinStation : Station
    {
        float cooldownOnDesignerTap = 1f;
        TimeSince lastDesignerTap;
        WaitForSeconds grampsYield;
        /// <summary>
        /// True from FinishWork until the pause ends; while set, every branch of Interact does
        /// nothing.
        /// </summary>
        bool yielding;

        private void Start()
        {
            waitForThrow = new WaitForSeconds(GameManager.Instance.Settings.ItemThrowTime);
            waitForCheckDelay = new WaitForSeconds(GameManager.Instance.Settings.StationFreeCheckDelay);
            waitForAnim = new WaitForSeconds(GameManager.Instance.Settings.StationAnimationPlayTime);

            lastDesignerTap = 0;

            grampsYield = new WaitForSeconds(GameManager.Instance.Settings.GrandpaYieldBetweenWork);
        }

        public override void Interact()
        {
            if (working && timeSinceLastTap >= GameManager.Instance.Settings.CharacterTapCooldown && !yielding)
            {
                TapWork();
                timeSinceLastTap = 0;
                // Work taps also restart the designer timer, so the designer opens only after a
                // full cooldown with no work taps.
                lastDesignerTap = 0;

                activeWorker.Tapped();

                FXPooling.instance.CallEffect(FXType.Tap, activeWorker.transform.position);

                AchievementManager.instance.UpdatedValues(AchievementValues.Taps, 1f, true);
            }
            else if (IsIdle() && GameManager.Instance.ProductionQueue.Count > 0 && !yielding)
            {
                activeWorker.Tapped();
                TakeWorkFromQueue();

                var tapBoost = GameManager.Instance.GetTapBoost();
                CreateTextPopUp.instance.CreateInstance(workerSpawnpoint.transform.position, 2.5f, tapBoost.ToString(), Vector3.up * 2, 1f, Color.green, 3.5f, true, Color.black, 0.1f);
            }
            else
            {
                // During the pause, even the designer timer is left untouched.
                if (yielding) { return; }

                if (IsIdle() && lastDesignerTap > cooldownOnDesignerTap)
                {
                    if (PlayerProgression.instance.AllowPressingOnGrandad)
                    {
                        GameManager.Instance.OpenDesigner();
                    }
                    lastDesignerTap = 0;
                }
            }
        }

        /// <summary>
        /// Automatic path: it uses ProgressWork instead of TapWork and does not check yielding,
        /// because it runs only after the pause clears it.
        /// </summary>
        protected override void AutoInteract()
        {
            if (working && timeSinceLastTap >= GameManager.Instance.Settings.CharacterTapCooldown)
            {
                ProgressWork();

                timeSinceLastTap = 0;
                lastDesignerTap = 0;
            }
            else if (IsIdle() && GameManager.Instance.ProductionQueue.Count > 0)
            {
                TakeWorkFromQueue();
            }
        }

        protected override void TakeWorkFromQueue()
        {
            // Guards direct calls: it needs an idle station and a non-empty production queue,
            // logging an error otherwise.
            if (IsIdle() == false || GameManager.Instance.ProductionQueue.Count == 0)
            {
                Debug.LogError("Can't take from queue.");
                return;
            }

            var design = GameManager.Instance.RequestProductionItemFromQueue();
            if (design == null)
            {
                Debug.LogError("Design is null.");
                return;
            }

            design.ProgressToStation(stationType);

            // The design's world location is pinned to the active worker's position before work
            // starts.
            design.worldLocation = activeWorker.transform.position;
            design.ProgressToStation(StationType.Spin);

            StartCoroutine(Work(design, false));
            ShowTapNotifications(stationType);
        }

        protected override void ShowTapNotification(bool show)
        {
            // The argument is replaced by a fresh check, so the prompt shows only when idle with
            // production queued and is removed otherwise.
            show = IsIdle() && GameManager.Instance.ProductionQueue.Count > 0 ? true : false;

            if (show)
            {
                GameManager.Instance.PromptTouch(gameObject, workerSpawnpoint.position, false, null);
            }
            else
            {
                GameManager.Instance.RemoveTouchPrompt(gameObject);
            }
        }

        /// <summary>
        /// Does not call the base; it resets working, audio, progressedWork and tapWork itself and
        /// applies the worker's quality bonus to the design.
        /// </summary>
        protected override void FinishWork(ActiveDesign design)
        {

            working = false;
            StopPlayingAudio();
            design.AddQualityBonus(activeWorker.QualityModifer);
            progressedWork = null;
            tapWork = null;

            activeWorker.StopTalking();
            activeWorker.FinishWork();

            PlayerProgression.instance.grandadHasCompletedWork = true;

            StartCoroutine(WaitBeforeWorkingAgain());
        }

        /// <summary>
        /// yielding is cleared before AutoInteract runs, so taps work again by the time the next
        /// item is taken.
        /// </summary>
        IEnumerator WaitBeforeWorkingAgain()
        {
            yielding = true;
            yield return grampsYield;
            yielding = false;
            AutoInteract();
        }
    }
}

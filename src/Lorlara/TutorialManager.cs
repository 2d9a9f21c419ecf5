using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Lorlara.UI;

namespace Lorlara
{
    /// <summary>
    /// Runs the tutorial's steps in order, sequence after sequence. Each step runs until it is
    /// skipped; a finished sequence is kept in GameStats, so a restart carries on from the first
    /// unfinished one. Saving is off while a sequence runs and back on while it is paused.
    /// </summary>
    public class TutorialManager : MonoBehaviour
    {
        public static TutorialManager instance;

        public UserInterface ui;

        [SerializeField] private GameObject textBox;
        [SerializeField] private Text textBoxText;
        [SerializeField] private Button nextButton;

        private const string sequenceKey = "TutorialSequence";

        private List<List<TutorialStep>> sequences = new List<List<TutorialStep>>();
        private Coroutine tutorial;
        private bool stepRunning;
        private bool paused;
        private bool keepTextBox;

        private void Awake()
        {
            instance = this;
            nextButton.onClick.AddListener(SkipStep);
            textBox.SetActive(false);
            nextButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each step waits while it runs, that is until SkipStep is called for it.
        /// </summary>
        public void AddStep(TutorialDelegate step, int sequence)
        {
            while (sequences.Count <= sequence)
            {
                sequences.Add(new List<TutorialStep>());
            }
            sequences[sequence].Add(new TutorialStep(new WaitWhile(() => stepRunning), step));
        }

        public void RestartTutorial()
        {
            if (tutorial != null) StopCoroutine(tutorial);
            stepRunning = false;
            paused = false;
            tutorial = StartCoroutine(RunTutorial(GameStats.GetInt(sequenceKey)));
        }

        private IEnumerator RunTutorial(int firstSequence)
        {
            if (firstSequence >= sequences.Count) yield break;

            for (int s = firstSequence; s < sequences.Count; s++)
            {
                GameManager.Instance.AllowSaving(false);
                foreach (TutorialStep step in sequences[s])
                {
                    stepRunning = true;
                    step.tutorial();
                    yield return step.waitCondition;

                    if (paused)
                    {
                        paused = false;
                        GameManager.Instance.AllowSaving(false);
                    }
                }
                GameStats.Set(sequenceKey, s + 1);
            }

            tutorial = null;
            ui.HideAllUI(false);
            GameManager.Instance.AllowSaving(true);
            GameManager.Instance.SaveGame();
        }

        /// <summary>
        /// Ends the running step; the next one starts on the following frame. Calls while no step
        /// runs are ignored.
        /// </summary>
        public void SkipStep()
        {
            if (!stepRunning) return;
            stepRunning = false;
            ShowNextButton(false);
            if (!keepTextBox) textBox.SetActive(false);
        }

        /// <summary>
        /// Hands the game back to the player until the running step's own condition skips it.
        /// </summary>
        public void PauseTutoiral()
        {
            paused = true;
            ShowNextButton(false);
            ReCallTextBox();
            ui.HideAllUI(false);
            GameManager.Instance.AllowSaving(true);
            GameManager.Instance.SaveGame();
        }

        public void ShowNextButton(bool show)
        {
            nextButton.gameObject.SetActive(show);
        }

        /// <summary>
        /// With keep the box stays up after its step, until ReCallTextBox takes it down.
        /// </summary>
        public void CallTextBox(Vector3 pos, string text, bool keep = false)
        {
            keepTextBox = keep;
            textBox.transform.localPosition = pos;
            textBoxText.text = text;
            textBox.SetActive(true);
        }

        public void ReCallTextBox()
        {
            keepTextBox = false;
            textBox.SetActive(false);
        }

        public void RemoveListener(Button button, UnityAction action)
        {
            button.onClick.RemoveListener(action);
        }
    }
}

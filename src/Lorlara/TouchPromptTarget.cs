using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lorlara
{
    /// <summary>
    /// Added to an object to wait for taps on it: world objects count taps through Interact, UI
    /// objects through their Button's clicks. Its prompt stays until the taps are done.
    /// </summary>
    public class TouchPromptTarget : MonoBehaviour, IInteractable
    {
        private GameObject prompt;
        private System.Action onDone;
        private bool disableAutoRemove;
        private int neededTaps;
        private int taps;
        private bool done;

        private Button button;
        private UnityAction clickAction;

        /// <summary>
        /// With disableAutoRemove the prompt and this component stay after the taps, until Remove.
        /// </summary>
        public void Setup(GameObject prompt, System.Action onDone, bool disableAutoRemove, int neededTaps)
        {
            this.prompt = prompt;
            this.onDone = onDone;
            this.disableAutoRemove = disableAutoRemove;
            this.neededTaps = neededTaps;

            button = GetComponent<Button>();
            if (button)
            {
                clickAction = Interact;
                button.onClick.AddListener(clickAction);
            }
        }

        public void Interact()
        {
            if (done)
            {
                return;
            }

            taps++;
            if (taps < neededTaps)
            {
                return;
            }

            done = true;
            if (!disableAutoRemove)
            {
                Remove();
            }

            if (onDone != null)
            {
                onDone();
            }
        }

        /// <summary>
        /// Takes the prompt away and this component with it, without calling back.
        /// </summary>
        public void Remove()
        {
            if (button)
            {
                button.onClick.RemoveListener(clickAction);
            }

            Destroy(prompt);
            Destroy(this);
        }
    }
}

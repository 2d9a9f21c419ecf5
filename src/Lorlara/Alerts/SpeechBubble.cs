/*
 * Shows a bubble whose speech image swaps between two sprites every flashTime seconds, with an
 * optional overlay that is shown only together with the first sprite. StartSpeechBubble restarts
 * the loop from the first image, StopSpeechBubble hides all three parts and ends it, and On
 * reports which of the two was called last.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lorlara.Alerts
{
    public class SpeechBubble : MonoBehaviour
    {
        [SerializeField] private Image bubble;
        [SerializeField] private Image speech;
        [SerializeField] private Image overlaySpeech;
        private bool on;
        public bool On { get { return on; } }

        private WaitForSeconds waitForFlash;
        private float flashTime = 1;

        private void Awake()
        {
            // The interval comes from settings in Awake, replacing the default of 1.
            flashTime = GameManager.Instance.Settings.SpeechBubbleAnimateSpeed;
            bubble.enabled = false;
            speech.enabled = false;
            waitForFlash = new WaitForSeconds(flashTime);

        }

        public void StartSpeechBubble(Sprite image1, Sprite image2, Sprite overlayImage1 = null)
        {
            // Ends any running Flash loop so that two loops never swap the same image.
            StopAllCoroutines();
            bubble.enabled = true;
            speech.sprite = image1;
            speech.enabled = true;
            overlaySpeech.sprite = overlayImage1;
            // Unity's implicit bool on Sprite shows the overlay only when one was given.
            overlaySpeech.gameObject.SetActive(overlayImage1);
            on = true;
            StartCoroutine(Flash(image1, image2, overlayImage1));
        }

        private IEnumerator Flash(Sprite image1, Sprite image2, Sprite overlayImage1)
        {
            while (true)
            {
                yield return waitForFlash;

                // Whatever is not image1 becomes image1; starting on image1, the first tick shows
                // image2, the next image1, and so on.
                speech.sprite = speech.sprite != image1 ? image1 : image2;

                // Overlay shows only with image1, and only if an overlay sprite exists.
                overlaySpeech.gameObject.SetActive(overlayImage1 && speech.sprite == image1);
            }
        }

        public void StopSpeechBubble()
        {
            // Bubble, speech and overlay are all hidden.
            bubble.enabled = false;
            speech.enabled = false;
            overlaySpeech.gameObject.SetActive(false);

            StopAllCoroutines();
            on = false;
        }
    }

}

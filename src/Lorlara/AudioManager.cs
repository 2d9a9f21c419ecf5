using System.Collections;
using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Plays the game's sound effects: one AudioSource per FxClips value.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager instance;

        /// <summary>
        /// Indexed by (int)FxClips, so it must hold a source for every clip, in enum order.
        /// </summary>
        [SerializeField] private AudioSource[] fxSources;

        [SerializeField] private float minWorkPitch = 0.8f;
        [SerializeField] private float maxWorkPitch = 1.4f;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Plays the clip after delay seconds, at the given volume and pitch.
        /// </summary>
        public void PlaySound(FxClips clip, float delay = 0, float volume = 1, float pitch = 1)
        {
            AudioSource source = fxSources[(int)clip];
            source.volume = volume;
            source.pitch = pitch;

            if (delay > 0)
            {
                StartCoroutine(PlayLater(source, delay));
            }
            else
            {
                source.Play();
            }
        }

        private IEnumerator PlayLater(AudioSource source, float delay)
        {
            yield return new WaitForSeconds(delay);
            source.Play();
        }

        /// <summary>
        /// A UI tap, its pitch varied a little so repeated taps don't sound the same.
        /// </summary>
        public void PlayTapSound()
        {
            PlaySound(FxClips.Click, 0, 1, Random.Range(0.9f, 1.1f));
        }

        /// <summary>
        /// The work sound rises in pitch as the work nears completion.
        /// </summary>
        public void PlayProgressWork(int currentTaps, int neededTaps)
        {
            PlaySound(FxClips.ProgressWork, 0, 1, Mathf.Lerp(minWorkPitch, maxWorkPitch, (float)currentTaps / neededTaps));
        }
    }
}

/*
 * Holds music and effects levels as 0–1 slider values, loads and saves them through PlayerPrefs,
 * and pushes them to an AudioMixer every frame. Start loads the saved values into the fields and
 * sliders, and the slider callbacks UpdateMusic and UpdateFx change the fields. Update maps each
 * value into its min–max range before setting the mixer's MusicVol and FxVol parameters.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Lorlara
{
    public class Options : MonoBehaviour
    {
        //Default settings.
        public float musicVol = 1;
        public float FxVol = 1;
        public float maxMusicVol = 1;
        public float maxFxVol = 1;
        public float minMusicVol;
        public float minFxVol;
        public Slider musicSlider;
        public Slider fxSlider;

        private float musicVoloume;
        private float fxVoloume;

        private string musicVolName = "LorlaRa_MusicVolume", fxVolName = "LorlaRa_FXVolume";

        public AudioMixer mixer;
        void Start()
        {
            LoadOptions();
        }

        void Update()
        {
            float newMusicVol, newFxVol;
            // Lerp clamps the slider value to 0–1; with min -30 and max 0, a value of 0.5 gives
            // -15.
            newMusicVol = Mathf.Lerp(minMusicVol, maxMusicVol, musicVol);
            newFxVol = Mathf.Lerp(minFxVol, maxFxVol, FxVol);

            if(newMusicVol > minMusicVol)
            {
                mixer.SetFloat("MusicVol", newMusicVol);
            }
            else
            {
                // At the bottom of the range the level is set to -80 rather than to the minimum,
                // so the lowest slider setting mutes the group.
                mixer.SetFloat("MusicVol", -80);
            }

            if (newFxVol > minFxVol)
            {
                mixer.SetFloat("FxVol", newFxVol);
            }
            else
            {
                mixer.SetFloat("FxVol", -80);
            }
        }
        //load the game options from player prefs.
        public void LoadOptions()
        {
            // Both values are read only when the music key exists; otherwise the field defaults
            // stay and are shown on the sliders.
            if (PlayerPrefs.HasKey(musicVolName))
            {
                musicVol = PlayerPrefs.GetFloat(musicVolName);
                FxVol = PlayerPrefs.GetFloat(fxVolName);

            }

            musicSlider.value = musicVol;
            fxSlider.value = FxVol;
        }

        //save game options to player prefs.
        public void SaveOptions()
        {
            PlayerPrefs.SetFloat(musicVolName, musicVol);
            PlayerPrefs.SetFloat(fxVolName, FxVol);
        }

        public void UpdateMusic(Slider slider)
        {
            musicVol = slider.value;
        }
        public void UpdateFx(Slider slider)
        {
            FxVol = slider.value;
        }
    }

}

/*
 * Binds an NGUI slider to a float in PlayerPrefsX, loading it on Awake and saving each later
 * change. Music and effects volume keys also update the matching audio category, effects volume
 * also sets NGUI's sound volume, and UIGameView is refreshed.
 */
using UnityEngine;
using System;

namespace Handelabra.Sentinels.View
{
    [RequireComponent(typeof(UISlider))]
    public class OptionsSlider : MonoBehaviour
    {
        public string PlayerPrefsKey;
        public float DefaultValue;

        [NonSerialized]
        private UISlider Slider;

        /// <summary>
        /// Drops the first change event the slider sends, so it is not written back as a user edit;
        /// it is never set back to true.
        /// </summary>
        [NonSerialized]
        private bool _ignoreChangeEvent = true;

        void Awake()
        {
            float currentValue = PlayerPrefsX.GetFloat(PlayerPrefsKey, DefaultValue);
            Slider = GetComponent<UISlider>();
            Slider.value = currentValue;
            EventDelegate.Add(Slider.onChange, OnSliderChange);
        }

        public void OnSliderChange()
        {
            if (_ignoreChangeEvent)
            {
                _ignoreChangeEvent = false;
                return;
            }

            PlayerPrefsX.SetFloat(PlayerPrefsKey, Slider.value);
            PlayerPrefsX.Save();

            // Audio settings are pushed only when an AudioController instance exists; the value is
            // saved either way.
            if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
            {
                if (PlayerPrefsKey == GameConstants.MusicVolumeKey)
                {
                    AudioController.SetCategoryVolume(GameConstants.MusicCategory, Slider.value);
                }
                else if (PlayerPrefsKey == GameConstants.EffectsVolumeKey)
                {
                    AudioController.SetCategoryVolume(GameConstants.EffectsCategory, Slider.value);
                    NGUITools.soundVolume = Slider.value;
                }
            }

            if (UIGameView.Instance != null)
            {
                UIGameView.Instance.UpdateFromOptions();
            }
        }
    }
}

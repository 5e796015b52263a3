/*
 * Drives the options panel's resolution picker, fullscreen toggle and keyboard-hint setting. The
 * resolution shown each frame is the one saved in PlayerPrefsX, falling back to the live screen
 * size. The left and right buttons step through the screen's supported resolutions at least 1024
 * wide, wrapping at both ends. Keyboard hints cycle None, Some, All and back, with the label
 * refreshed on enable and after each click.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.View
{
    public class OptionsPanelController : MonoBehaviour
    {
        public UILabel ResolutionLabel;
        public UIToggle FullScreenToggle;
        public OptionsCheckbox PageFlipsCheckbox;
        public OptionsCheckbox NewGameCutsceneCheckbox;
        public UISlider AnimationSlider;
        public UISlider CardDisplayTimeSlider;
        public UIButton ResolutionLeftButton;
        public UIButton ResolutionRightButton;
        public OptionsCheckbox FullScreenCheckbox;
        public OptionsCheckbox AutoDrawCardCheckbox;
        public UILabel KeyboardHintsLabel;
        public UIButton AudioTabButton;
        public UIButton DisplayTabButton;
        public UIButton GameplayTabButton;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // Runs every frame, so a resolution saved by the arrow buttons shows up at once even
            // though the screen itself has not changed.
            Resolution currentResolution = GetCurrentResolution();

            ResolutionLabel.text = currentResolution.width.ToString() + "*" + currentResolution.height.ToString();
            FullScreenToggle.value = Screen.fullScreen;
        }

        void OnEnable()
        {
            UpdateKeyboardHintsLabel();
        }

        private IEnumerable<Resolution> AvailableResolutions()
        {
            List<Resolution> availableResolutions = new List<Resolution>();

            foreach (Resolution res in Screen.resolutions)
            {
                // Resolutions narrower than 1024 pixels are never offered.
                if (res.width >= 1024)
                {
                    availableResolutions.Add(res);
                }
            }

            return availableResolutions;
        }

        /// <summary>
        /// Matches on width and height only, returning null when the saved or live size is not in
        /// the list.
        /// </summary>
        private int? IndexOfCurrentResolution(IEnumerable<Resolution> availableResolutions)
        {
            int? result = null;

            Resolution currentResolution = GetCurrentResolution();

            for (int i = 0; i < availableResolutions.Count(); i++)
            {
                Resolution res = availableResolutions.ElementAt(i);

                if (res.width == currentResolution.width && res.height == currentResolution.height)
                {
                    result = i;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Stores the choice only; nothing in this class applies it to the screen.
        /// </summary>
        private void SaveResolution(Resolution res)
        {
            Debug.Log("Saving resolution " + res.width + " x " + res.height);

            PlayerPrefsX.SetInt(GameConstants.ScreenResolutionWidthKey, res.width);
            PlayerPrefsX.SetInt(GameConstants.ScreenResolutionHeightKey, res.height);

            PlayerPrefsX.Save();
        }

        private Resolution GetCurrentResolution()
        {
            Resolution res = new Resolution();

            // Both keys must exist; with only one saved, the live Screen size is used for both
            // values.
            if (PlayerPrefsX.HasKey(GameConstants.ScreenResolutionWidthKey) && PlayerPrefsX.HasKey(GameConstants.ScreenResolutionHeightKey))
            {
                res.width = PlayerPrefsX.GetInt(GameConstants.ScreenResolutionWidthKey);
                res.height = PlayerPrefsX.GetInt(GameConstants.ScreenResolutionHeightKey);
            }
            else
            {
                res.width = Screen.width;
                res.height = Screen.height;
            }

            return res;
        }

        public void PreviousResolutionClicked()
        {
            IEnumerable<Resolution> availableResolutions = AvailableResolutions();
            int? currentResolutionIndex = IndexOfCurrentResolution(availableResolutions);
            Resolution res;

            if (currentResolutionIndex.HasValue)
            {
                int previousResolutionIndex = currentResolutionIndex.Value - 1;

                // Wraps to the end: with three resolutions and the current one at index 0, the
                // previous becomes index 2.
                if (previousResolutionIndex < 0)
                {
                    previousResolutionIndex = availableResolutions.Count() - 1;
                }

                res = availableResolutions.ElementAt(previousResolutionIndex);
            }
            else
            {
                // An unlisted current size jumps to the first entry here, but to the last entry in
                // NextResolutionClicked.
                res = availableResolutions.First();
            }

            SaveResolution(res);
        }

        public void NextResolutionClicked()
        {
            IEnumerable<Resolution> availableResolutions = AvailableResolutions();
            int? currentResolutionIndex = IndexOfCurrentResolution(availableResolutions);
            Resolution res;

            if (currentResolutionIndex.HasValue)
            {
                int nextResolutionIndex = currentResolutionIndex.Value + 1;

                // Wraps to the start: with three resolutions and the current one at index 2, next
                // becomes 3 and resets to 0.
                if (nextResolutionIndex >= availableResolutions.Count())
                {
                    nextResolutionIndex = 0;
                }

                res = availableResolutions.ElementAt(nextResolutionIndex);
            }
            else
            {
                res = availableResolutions.Last();
            }

            SaveResolution(res);

        }

        /// <summary>
        /// Applies straight to the screen; Update then mirrors Screen.fullScreen back into the
        /// toggle every frame.
        /// </summary>
        public void FullScreenToggled()
        {
            Screen.fullScreen = FullScreenToggle.value;
        }

        void UpdateKeyboardHintsLabel()
        {
            KeyboardHintPolicy keyboardHintPolicy = GameConstants.GetKeyboardHintPolicy();
            KeyboardHintsLabel.text = keyboardHintPolicy.ToString();
        }

        public void KeyboardHintsClicked()
        {
            KeyboardHintPolicy keyboardHintPolicy = GameConstants.GetKeyboardHintPolicy();

            // Advances None to Some to All and back to None; any other value is saved unchanged.
            switch (keyboardHintPolicy)
            {
                case KeyboardHintPolicy.None:
                    keyboardHintPolicy = KeyboardHintPolicy.Some;
                    break;

                case KeyboardHintPolicy.Some:
                    keyboardHintPolicy = KeyboardHintPolicy.All;
                    break;

                case KeyboardHintPolicy.All:
                    keyboardHintPolicy = KeyboardHintPolicy.None;
                    break;
            }

            GameConstants.SetKeyboardHintPolicy(keyboardHintPolicy);
            PlayerPrefsX.Save();

            // The keyboard controller may not exist in this scene, so live hints are refreshed
            // only when it does.
            if (KeyboardController.Instance != null)
            {
                KeyboardController.Instance.UpdateKeyboardHints();
            }

            UpdateKeyboardHintsLabel();
        }
    }
}

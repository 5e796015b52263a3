/*
 * Sets up keyboard and controller navigation for the main menu and its options panel. Start
 * collects widgets under the UI root and under the options panel, registers them in two navigation
 * contexts, sets explicit neighbours for specific items, and gives initial focus to continue or
 * new game. Clicking the options button switches to the options context. Each frame, Update keeps
 * focus valid, turns confirm into clicks, tracks the controller type, and reads tab switching
 * while options are open. Once the options panel closes, Update returns to the main-menu context
 * and focuses the options button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class MainMenuKeyboardController : KeyboardController
    {
        public UIRoot UIRoot;

        public MainMenuViewController MainMenuViewController;

        public OptionsPanelController OptionsPanel;
        public UITabController OptionsTabs;

        public GameObject DebugPanel;

        [NonSerialized]
        private IEnumerable<GameObject> _mainWidgets;

        [NonSerialized]
        private IEnumerable<GameObject> _optionsWidgets;
        
        private void Awake()
        {
            enabled = false;
            enabled = false;

            AssumeInstance();
        }

        private void Start()
        {
            SetContext (KeyboardContext.MainMenu);
            
            // Without includeInactive, only widgets active at start are found. Distinct collapses
            // objects that carry more than one widget container, so each object is registered
            // once.
            _mainWidgets = UIRoot.GetComponentsInChildren<UIWidgetContainer> ().Select (w => w.gameObject).Distinct ();
            // The options search includes inactive children, skips objects whose name contains
            // "Thumb" and skips anything with HideForDistribution.
            _optionsWidgets = OptionsPanel.GetComponentsInChildren<UIWidgetContainer> (true).Where (w => !w.name.Contains("Thumb") && w.GetComponent<HideForDistribution>() == null).Select (w => w.gameObject).Distinct ();

            foreach (GameObject widget in _mainWidgets)
            {
                MakeNavigatable (widget.gameObject, KeyboardContext.MainMenu);
            }

            foreach (GameObject widget in _optionsWidgets)
            {
                MakeNavigatable (widget.gameObject, KeyboardContext.OptionsPanel);
            }
            
            // Adds to the button's existing click listeners, so opening options also switches the
            // context and focuses the panel's first item.
            UIEventListener.Get (MainMenuViewController.OptionsButton.gameObject).onClick += (GameObject go) =>
            {
                SetContext (KeyboardContext.OptionsPanel);
                
                FocusOnFirstItem (OptionsPanel.gameObject);
            };

            SetNavigationOverrides (MainMenuViewController.MultiverseButton.gameObject, down: MainMenuViewController.OptionsButton.gameObject);

            SetNavigationOverrides (MainMenuViewController.OptionsButton.gameObject, right: MainMenuViewController.CreditsButton.gameObject, up: MainMenuViewController.MultiverseButton.gameObject);
            SetNavigationOverrides (MainMenuViewController.CreditsButton.gameObject, left: MainMenuViewController.OptionsButton.gameObject, up: MainMenuViewController.MultiverseButton.gameObject);

            // Each slider links left and right to itself, so those directions keep focus on the
            // slider.
            foreach (UISlider slider in OptionsPanel.GetComponentsInChildren<UISlider>(true))
            {
                SetNavigationOverrides (slider.gameObject, left: slider.gameObject, right: slider.gameObject); 
            }
            
            // Hand-set links connect the tab buttons, the display-tab checkboxes and the sliders.
            // The two named sliders repeat the loop's self links alongside their up or down
            // neighbour.
            SetNavigationOverrides (OptionsPanel.PageFlipsCheckbox.gameObject, right: OptionsPanel.NewGameCutsceneCheckbox.gameObject, down: OptionsPanel.AnimationSlider.gameObject);
            SetNavigationOverrides (OptionsPanel.NewGameCutsceneCheckbox.gameObject, left: OptionsPanel.PageFlipsCheckbox.gameObject, up: OptionsPanel.DisplayTabButton.gameObject, down: OptionsPanel.AnimationSlider.gameObject);
            
            SetNavigationOverrides (OptionsPanel.AnimationSlider.gameObject, left: OptionsPanel.AnimationSlider.gameObject, right: OptionsPanel.AnimationSlider.gameObject, up: OptionsPanel.PageFlipsCheckbox.gameObject);
            
            SetNavigationOverrides (OptionsPanel.CardDisplayTimeSlider.gameObject, left: OptionsPanel.CardDisplayTimeSlider.gameObject, right: OptionsPanel.CardDisplayTimeSlider.gameObject, down: OptionsPanel.ResolutionLeftButton.gameObject);
            SetNavigationOverrides (OptionsPanel.FullScreenCheckbox.gameObject, up: OptionsPanel.CardDisplayTimeSlider.gameObject);
            
            SetNavigationOverrides (OptionsPanel.AudioTabButton.gameObject, right: OptionsPanel.DisplayTabButton.gameObject);
            SetNavigationOverrides (OptionsPanel.DisplayTabButton.gameObject, left: OptionsPanel.AudioTabButton.gameObject, right: OptionsPanel.GameplayTabButton.gameObject, down: OptionsPanel.PageFlipsCheckbox.gameObject);
            SetNavigationOverrides (OptionsPanel.GameplayTabButton.gameObject, left: OptionsPanel.DisplayTabButton.gameObject, down: OptionsPanel.AutoDrawCardCheckbox.gameObject);

            SetFocusToFirstAvailable(MainMenuViewController.ContinueButton.gameObject, MainMenuViewController.NewGameButton.gameObject);
        }
        
        private void Update()
        {
            AssureNavigationItemHasFocus();
            OnConfirmButtonClickOnItem ();
            ListenForControllerType ();

            // Leaving options is detected from the panel's own active flag, so closing it by any
            // route returns focus to the options button.
            if(Context == KeyboardContext.OptionsPanel)
            {
                if(IsOptionsPanelVisible())
                {
                    ListenForTabs (OptionsTabs);
                }
                else
                {
                    SetContext (KeyboardContext.MainMenu);
                    SetFocus (MainMenuViewController.OptionsButton.gameObject);
                }
            }
        }

        private bool IsOptionsPanelVisible()
        {
            return OptionsPanel.gameObject.activeSelf;
        }
    }
}

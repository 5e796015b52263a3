/*
 * Sets up keyboard and controller navigation for the deck browser menu. Start switches to the deck
 * browser context, registers every button under the browser grid and the back button as navigable,
 * and focuses the first grid item. Update then runs the base helpers each frame to keep focus,
 * focus color and confirm presses in step.
 */
using System.Linq;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class DeckBrowserMenuKeyboardController : KeyboardController
    {
        public UIRoot UIRoot;
        public DeckBrowserMenuViewController DeckBrowserMenuViewController;
        public UIButton BackButton;

        private void Start()
        {
            SetContext(KeyboardContext.DeckBrowserMenu);

            var items = DeckBrowserMenuViewController.Grid.gameObject.GetComponentsInChildren<UIButton>();
            foreach (var item in items)
            {
                MakeNavigatable(item.gameObject, KeyboardContext.DeckBrowserMenu, true, true);
            }
            MakeNavigatable(BackButton.gameObject, KeyboardContext.DeckBrowserMenu, false, true, null, SetBackButtonOverride);
        
            FocusOnFirstItem(DeckBrowserMenuViewController.Grid.gameObject);
        }

        private void Update()
        {
            AssureNavigationItemHasFocus();
            AssureFocusedItemIsCorrectColor();
            OnConfirmButtonClickOnItem();
            ListenForControllerType();
        }

        /// <summary>
        /// On selection, one of the back button's navigation overrides is set to the last
        /// NavigationHistory entry. That entry is null when the history is empty.
        /// </summary>
        private void SetBackButtonOverride(GameObject go, bool selected)
        {
            if (selected) //if back button is being selected
            {
                SetNavigationOverrides(BackButton.gameObject, null, NavigationHistory.LastOrDefault(), null, null);
            }
        }
    }
}

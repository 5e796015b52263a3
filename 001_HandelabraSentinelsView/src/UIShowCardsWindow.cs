/*
 * Opens a scrollable window listing the cards of one game location; its button or the back button
 * closes it. ShowCardsForLocation logs analytics, clears the AFK state, fades the panel in, fills
 * the card location and builds the title. Close stops the location's coroutines and, in tutorial
 * mode, reports that the trash was hidden. It then fades the panel out and removes the card views.
 * Back-button registration follows the object's enabled state.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class UIShowCardsWindow : MonoBehaviour
    {
        public UIScrollView scrollView;
        public UICardLocation cardLocation;
        public UIButton button;
        public UIFadePanel fadePanel;

        public UILabel windowTitle;

        private void Start()
        {
            // Hooked once at Start, so showing the window again adds no duplicate listener.
            EventDelegate.Add(this.button.onClick, new EventDelegate.Callback(this.Close));
        }

        private void OnEnable()
        {
            MenuController.RegisterForBackButton(this);
        }

        private void OnDisable()
        {
            MenuController.UnregisterForBackButton(this);
        }

        private void Update()
        {
            if (MenuController.ShouldGoBack(this))
                this.Close();
        }

        public void ShowCardsForLocation(Location cardLocation)
        {
            Analytics.LogShowCardsWindow(cardLocation);
            MultiplayerManager.ClearAfk();
            this.fadePanel.StartFadeIn();


            // Copies are stacked only for a deck; every other location lists each card separately.
            this.cardLocation.CombineMultipleCopies = cardLocation.IsDeck;
            this.cardLocation.AddCardsFromLocation(cardLocation, false);

            if (this.windowTitle != null)
            {
                var title = cardLocation.GetFriendlyName();
                // Title suffixes tell the player how to read the layout: the trash shows its top
                // card on the left, and deck display order is not the real order.
                if (cardLocation.Name == LocationName.Trash)
                {
                    title = title + " (top card on the left)";
                }
                else if (cardLocation.Name == LocationName.UnderCard)
                {
                    title = "cards " + title;
                }
                else if (cardLocation.Name == LocationName.Deck)
                {
                    title = title + " (not actual order)";
                }
                this.windowTitle.text = title;
            }
        }

        public void Close()
        {
            // Stopping these coroutines first halts any card adding still under way before the
            // views are removed.
            this.cardLocation.StopAllCoroutines();
            
            if (UIGameView.Instance.IsTutorialMode)
            {
                // The tutorial event is raised only when the first shown card is in the trash, and
                // it uses the identifier of that trash's owner.
                var firstCardInLocation = this.cardLocation.GetOrderedCardViews().FirstOrDefault();
                if (firstCardInLocation != null)
                {
                    if (firstCardInLocation.Card.Location.Name == LocationName.Trash)
                    {
                        StartCoroutine(UIGameView.Instance.HandleTutorialSpecialActionEvent(TutorialSpecialAction.HideTrash, firstCardInLocation.Card.Location.OwnerTurnTaker.Identifier));
                    }
                }
            }

            this.fadePanel.StartFadeOut();
            this.cardLocation.RemoveAllCardViews();
        }
    }
}

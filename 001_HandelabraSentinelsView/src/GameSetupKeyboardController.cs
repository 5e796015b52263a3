/*
 * Adds keyboard and controller navigation to the game setup screen. Once the view controller
 * reports setup finished, every available hero, villain and environment card gets navigation,
 * highlight and centering components, and focus moves to the first villain; the other buttons,
 * except variants buttons, become navigable too. Each frame it keeps something focused and turns
 * Confirm into a click on a focused card. Move mode and full-card viewing switch the keyboard
 * context, and FindFocusInFullCard picks the first visible button of the full-card panel.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Sentinels.View
{
    public class GameSetupKeyboardController : KeyboardController
    {
        public UIRoot UIRoot;
        public GameSetupViewController GameSetupViewController;
        public UITabController TabController;
        public GameObject ArrowPrefab;

        [System.NonSerialized]
        private GameObject PreviouslyFocusedItem;

        [System.NonSerialized]
        private UICardView MostRecentFullCard;

        private void Start()
        {
            // Components are added to the card views from this callback, after setup has finished.
            GameSetupViewController.OnFinishedSetup += GameSetupFinishedSetup;
        }

        private void Update()
        {
            AssureNavigationItemHasFocus();
            OnConfirmButtonClickOnItem();
            ListenForControllerType();

            // Setup cards carry no UIButton: Confirm clicks the focused card, which picks or puts back its deck.
            if (Input.GetButtonDown(InputCode.Confirm.ToString()) && IsGameSetupCardView(GameObjectWithKeyboardFocus))
            {
                UICamera.Notify(GameObjectWithKeyboardFocus, "OnClick", null);
            }
        }

        private void GameSetupFinishedSetup()
        {
            List<GameSetupCardView> heroes = GameSetupViewController.AvailableHeroesArea.AvailableCardViews;
            List<GameSetupCardView> villains = GameSetupViewController.AvailableVillainsArea.AvailableCardViews;
            List<GameSetupCardView> environments = GameSetupViewController.AvailableEnvironmentsArea.AvailableCardViews;
            // Union drops duplicates, so a card listed in two areas is set up once.
            IEnumerable<GameSetupCardView> setupCards = heroes.Union(villains.Union(environments));
            foreach (GameSetupCardView card in setupCards)
            {
                UICustomKeyNavigation customKeyNavigation = card.gameObject.AddComponent<UICustomKeyNavigation>();
                customKeyNavigation.OnNavigatorFocusRequest += SetFocus;
                customKeyNavigation.CenterIfNeeded = true;

                ChangeSpriteColorWhenSelected changeSpriteColorWhenSelected = card.gameObject.AddComponent<ChangeSpriteColorWhenSelected>();
                changeSpriteColorWhenSelected.KeyboardController = this;

                UICenterOnChild centererThing = card.gameObject.AddComponent<UICenterOnChild>();
                centererThing.enabled = false;

                // GameSetupCardView builds no move-mode arrows without this prefab.
                card.ArrowPrefab = ArrowPrefab;

                // Pressing a card with mouse or touch also gives it keyboard focus; the press
                // state is ignored, so release does the same.
                UIEventListener.Get(card.gameObject).onPress += CardViewPressed;

            }

            Transform firstVillain = GameSetupViewController.AvailableVillainsArea.Table.GetChildList().FirstOrDefault();
            // Initial focus goes to the first card on the villain table.
            SetFocus(firstVillain.gameObject);

            // Excludes buttons on deck selection rows and those named "Variants Button"; Distinct
            // keeps one entry per GameObject that carries several UIButtons.
            IEnumerable<GameObject> buttons = UIRoot.GetComponentsInChildren<UIButton>().Select(b => b.gameObject).Where(b => b.GetComponent<DeckSelectionArea>() == null && b.name != @"Variants Button").Distinct();
            foreach (GameObject button in buttons)
            {
                UICustomKeyNavigation cn = button.AddComponent<UICustomKeyNavigation>();
                cn.OnNavigatorFocusRequest += SetFocus;
            }
        }

        private void CardViewPressed(GameObject go, bool state)
        {
            SetFocus(go);
        }

        private void HandleOnFullCardHidden(UICardView smallCard, UICardView fullCard)
        {
        }


        public void TurnOnMoveMode()
        {
            GameSetupCardView cardView = GetGameSetupCardView(GameObjectWithKeyboardFocus);
            if (cardView != null)
            {
                // Arrow input then belongs to the selection row until TurnOffMoveMode restores the
                // setup context.
                SetContext(KeyboardContext.GameSetupSelectionArea);
                cardView.TurnOnMoveMode();
            }
        }

        public void TurnOffMoveMode()
        {
            GameSetupCardView cardView = GetGameSetupCardView(GameObjectWithKeyboardFocus);
            if (cardView != null)
            {
                cardView.TurnOffMoveMode();
            }
            // The context is restored even when no setup card holds focus.
            SetContext(KeyboardContext.GameSetup);
        }

        private bool IsInFullCardMode()
        {
            return UIFullCardPanel.Instance != null && UIFullCardPanel.Instance.BlockingButton.gameObject.activeSelf;
        }

        private void ShowFullCard(UICardView cardView)
        {
            UIShowFullCard showFullCard = cardView.GetComponent<UIShowFullCard>();
            // Does nothing while the full-card panel is already showing, judged by its blocking
            // button being active.
            if (showFullCard != null && UIFullCardPanel.Instance != null && !IsInFullCardMode())
            {
                showFullCard.ShowFullCard();
                SetContext(KeyboardContext.FullCard);
                FindFocusInFullCard();
            }
        }

        private void FindFocusInFullCard(GameObject preference = null)
        {
            // Focus order: an active preference, then the primary action, next card, previous card
            // and flip buttons, else no focus at all.
            if (preference != null && preference.activeSelf)
            {
                SetFocus(preference);
            }
            else if (UIFullCardPanel.Instance.PrimaryActionButton.gameObject.activeSelf)
            {
                SetFocus(UIFullCardPanel.Instance.PrimaryActionButton.gameObject);
            }
            else if (UIFullCardPanel.Instance.NextCardButton.gameObject.activeSelf)
            {
                SetFocus(UIFullCardPanel.Instance.NextCardButton.gameObject);
            }
            else if (UIFullCardPanel.Instance.PreviousCardButton.gameObject.activeSelf)
            {
                SetFocus(UIFullCardPanel.Instance.PreviousCardButton.gameObject);
            }
            else if (UIFullCardPanel.Instance.FlipCardButton.gameObject.activeSelf)
            {
                SetFocus(UIFullCardPanel.Instance.FlipCardButton.gameObject);
            }
            else
            {
                SetToNoFocus();
            }
        }

        private bool IsGameSetupCardView(GameObject go)
        {
            return GetGameSetupCardView(go) != null;
        }

        private GameSetupCardView GetGameSetupCardView(GameObject go)
        {
            if (go != null)
            {
                // Searches the object and its children and returns the first GameSetupCardView
                // found; a null object gives null.
                return (GameSetupCardView)go.GetComponentsInChildren<GameSetupCardView>().FirstOrDefault();
            }
            return null;
        }
    }
}

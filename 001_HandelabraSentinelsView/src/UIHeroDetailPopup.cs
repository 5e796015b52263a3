/*
 * Shows a popup for one hero turn taker: its hand, its play area, its deck and trash counts, and
 * any decision now waiting on those cards. ShowHeroDetailPopup stores the hero and loads the
 * character texture. It then clears old card views and starts the AddCards coroutine, which fills
 * the hand, waits for the play area, then highlights the cards tied to
 * PendingDecisionPresentation. ShowNextHero and ShowPreviousHero move to another hero by calling
 * ShowHeroDetailPopup again. The back button starts a fade-out in Update, and OnDisable undoes the
 * setup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
    public class UIHeroDetailPopup : MonoBehaviour
    {
        #region designer variables

        public UICardLocation handLocation;
        public UICardLocation inPlayLocation;
        public UIFadePanel fadeWidget;
        public UIDiscardPile discardPile;
        public UITexture heroTexture;
        public UILabel actionHintLabel;
        public UIDeck deck;

        #endregion

        #region variables
        [NonSerialized]
        public HeroTurnTaker heroTurnTaker;

        /// <summary>
        /// Set once the back button starts a fade-out, so Update does not stop coroutines and
        /// restart the fade on every later frame. OnDisable resets it so the next showing can be
        /// dismissed again.
        /// </summary>
        [NonSerialized]
        private bool Hiding = false;

        /// <summary>
        /// AddCards reads this after the cards are laid out; when it is set, its card choices are
        /// highlighted among this popup's card views.
        /// </summary>
        [NonSerialized]
        public UIDecisionPresentation PendingDecisionPresentation;

        public delegate void PopupEvent(UIHeroDetailPopup popup);

        #endregion

        #region buttonClickHandlers

        void Update()
        {
            if (!Hiding && MenuController.ShouldGoBack(this))
            {
                Hiding = true;

                // The card locations' coroutines are stopped before fading, so no more card views
                // are added to the hand or play area while the popup fades out.
                handLocation.StopAllCoroutines();
                inPlayLocation.StopAllCoroutines();

                fadeWidget.StartFadeOut();
            }
        }

        public void Hide()
        {
            UIGameView.Instance.HideHeroDetailPopup(true);
        }

        #endregion

        #region otherMethods

        public void RemoveAllCards ()
        {
            // Scroll positions are reset both before and after the card views are removed, so both
            // scroll views end at their start position once empty.
            inPlayLocation.scrollView.ResetPosition();
            handLocation.scrollView.ResetPosition();
            handLocation.RemoveAllCardViews();
            inPlayLocation.RemoveAllCardViews();
            inPlayLocation.scrollView.ResetPosition();
            handLocation.scrollView.ResetPosition();
        }

        void OnEnable()
        {
            MenuController.RegisterForBackButton(this);
        }

        void OnDisable()
        {
            // Undoes what ShowHeroDetailPopup and OnEnable set up: frees the hero texture, empties
            // both locations, clears Hiding and drops the back-button registration. An open power
            // confirm dialog is also closed.
            MemoryHelper.UnloadTexture(heroTexture);

            RemoveAllCards();

            Hiding = false;

            MenuController.UnregisterForBackButton(this);

            if (UIGameView.Instance.powerConfirmDialog.gameObject.activeSelf)
            {
                UIGameView.Instance.HidePowerConfirmDialog();
            }
        }

        public void ShowHeroDetailPopup(HeroTurnTaker heroTurnTaker)
        {
            Analytics.LogShowHeroDetailPopup(heroTurnTaker);

            //about to skip this player's turn, don't boot this player
            MultiplayerManager.ClearAfk();

            this.heroTurnTaker = heroTurnTaker;
            this.deck.popup = this;

            if (heroTurnTaker != null && heroTexture != null)
            {
                ResourceHelper.LoadYesNoDialogTexture(heroTexture, heroTurnTaker.CharacterCard);
            }

            // The object must be active before StartCoroutine below, because Unity cannot start
            // coroutines on an inactive GameObject.
            gameObject.SetActive(true);

            RemoveAllCards();

            fadeWidget.StartFadeIn();

            inPlayLocation.scrollView.ResetPosition();
            handLocation.scrollView.ResetPosition();

            // A flipped character card hides the deck and trash piles entirely. Otherwise each
            // pile shows its card count; for example, 12 cards in the trash shows "12".
            if (heroTurnTaker.CharacterCard.IsFlipped)
            {
                discardPile.gameObject.SetActive(false);
                deck.gameObject.SetActive(false);
            }
            else
            {
                discardPile.gameObject.SetActive(true);
                discardPile.label.text = heroTurnTaker.Trash.Cards.Count().ToString();
                deck.gameObject.SetActive(true);
                deck.label.text = heroTurnTaker.Deck.Cards.Count().ToString();
                deck.UpdateSprite();
            }

            // The hint label stays hidden unless AddCards finds a pending decision that belongs to
            // this hero.
            actionHintLabel.gameObject.SetActive(false);

            StartCoroutine(AddCards());
        }

        /// <summary>
        /// The hand is added in one call, but the play area is awaited as a nested coroutine.
        /// Highlighting therefore runs only after the play-area card views exist, since
        /// FindCardViewsForCards can match only views that have already been created.
        /// </summary>
        IEnumerator AddCards()
        {
            handLocation.AddCardsFromLocation(this.heroTurnTaker.Hand, false, true);
            yield return StartCoroutine(inPlayLocation.AddCardsFromLocationCoroutine(heroTurnTaker.PlayArea, false));

            if (PendingDecisionPresentation != null)
            {
                UIGameView.Instance.HighlightAndAddDecisionToCards(FindCardViewsForCards(PendingDecisionPresentation.CardChoices), PendingDecisionPresentation);

                // The action hint appears only when the pending decision is made by this same hero
                // and carries hint text.
                if (PendingDecisionPresentation.Decision.HeroTurnTakerController != null && PendingDecisionPresentation.Decision.HeroTurnTakerController.HeroTurnTaker == heroTurnTaker && PendingDecisionPresentation.HeroDetailActionHintText != null)
                {
                    actionHintLabel.gameObject.SetActive(true);
                    actionHintLabel.text = PendingDecisionPresentation.HeroDetailActionHintText;
                }
            }
        }

        /// <summary>
        /// Searches every UICardView under this popup for each card, in input order. Cards without
        /// a view are skipped, so the result can be shorter than the input, and if two views share
        /// a card only the first one found is used.
        /// </summary>
        public IEnumerable<UICardView> FindCardViewsForCards (IEnumerable<Card> cards)
        {
            var cardViews = this.GetComponentsInChildren<UICardView>();
            List<UICardView> result = new List<UICardView>();
            foreach (var card in cards)
            {
                var cardView = cardViews.FirstOrDefault(v => v.Card == card);
                if (cardView != null)
                {
                    result.Add(cardView);
                }
            }
            return result;
        }

        /// <summary>
        /// Moves through the game's hero turn takers by the offset and wraps at both ends. For
        /// example, with four heroes, index 0 and offset -1 gives 3, and index 3 and offset 1 gives
        /// 0. A hero who is the active turn taker is passed over.
        /// </summary>
        void ShowAdjacentHero(int offset)
        {
            //there is some funny business that goes on if
            //we try to switch heroes when there are more enumeration coroutines.
            //for example, switching heroes while there are two enumeration coroutines
            //will lead to inPlayLocations of size two.
            StopAllCoroutines();

            IEnumerable<TurnTaker> heroes = (from t in heroTurnTaker.Game.TurnTakers where t.IsHero select t);
            // The current hero must be among the game's heroes, because the nullable result of
            // IndexOf has its Value read directly.
            int index = heroes.IndexOf(heroTurnTaker).Value;
            HeroTurnTaker firstHero = null;
            do
            {
                index += offset;
                if (index < 0)
                {
                    index = (int)(heroes.Count() - 1);
                }
                else if (index >= heroes.Count())
                {
                    index = 0;
                }
                firstHero = heroes.ElementAt(index).ToHero();

                //disallow scrolling to an active player's turn, because then
                //we have no control over the card views and cards lists
            } while (firstHero.IsActiveTurnTaker);

            ShowHeroDetailPopup(firstHero);
        }

        public void ShowNextHero()
        {
            ShowAdjacentHero(1);
        }

        public void ShowPreviousHero()
        {
            ShowAdjacentHero(-1);
        }
        #endregion
    }





}

/*
 * Animates a card being played. Before the play, WillPerformAction records whether the card is in
 * closed-hand view. While the changes apply, villain cards, environment cards and cards played
 * outside the owner's turn get a temporary full-size copy that slides on screen and holds there;
 * then the owner's character cutout is updated and the card view is added to the chosen play area.
 * After the changes, the card is flipped if its closed-hand status changed, and every view
 * refreshes its cards-under display; after the action, the temporary copy is faded out and
 * destroyed. The copies sit in _fullCardViews beside an index-aligned list of hide counters, which
 * every add and removal keeps in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Holoville.HOTween;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class UIPlayCardAction : UIGameAction
	{
		/// <summary>
		/// Closed-hand status captured before the play, so DidApplyActionChanges can tell whether
		/// it changed and a flip is needed.
		/// </summary>
		private bool _wasClosedHandView;
		[NonSerialized]
		private List<UICardView> _fullCardViews = new List<UICardView>();
        [NonSerialized]
        private List<int> _fullCardHideRequests = new List<int>();
		public IEnumerable<UICardView> FullCardViews { get { return _fullCardViews; } }

        /// <summary>
        /// Deactivates the first copy shown for the card and adds one to its hide count, returning
        /// true; returns false and changes nothing if no copy exists. Hides stack, so two hides
        /// need two shows before the copy reappears.
        /// </summary>
        public bool HideCardViewForCard(Card card)
        {
            bool retValue = false;

            UICardView view = FullCardViews.FirstOrDefault(c => c.Card == card);
            if (view != null)
            {
                int index = FullCardViews.IndexOf(view).Value;
                _fullCardHideRequests[index]++;
                view.gameObject.SetActive(false);

                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Subtracts one from the hide count and reactivates the copy only once the count is at or
        /// below zero; for example, hide, hide, show leaves the count at 1 and the copy hidden.
        /// Returns true whenever a copy is found.
        /// </summary>
        public bool ShowCardViewForCard(Card card)
        {
            bool retValue = false;

            UICardView view = FullCardViews.FirstOrDefault(c => c.Card == card);
            if (view != null)
            {
                int index = FullCardViews.IndexOf(view).Value;
                _fullCardHideRequests[index]--;
                if (_fullCardHideRequests[index] <= 0)
                {
                    view.gameObject.SetActive(true);
                }

                retValue = true;
            }

            return retValue;
        }
        

		/// <summary>
		/// Positions the card view.
		/// </summary>
		private void PositionCardView(UICardView view)
		{
			UIWidget resizeWidget = view.resizeWidget;
			// Dividing by the root's pixel-size adjustment turns widget units into screen pixels.
			// For example, height 500 with adjustment 1 on a 1000-pixel-high screen gives a
			// desired 600 and a scale of 1.2, so the card fills 60% of the screen height.
			float cardHeightInPixels = (float)resizeWidget.height / UIRoot.GetPixelSizeAdjustment(resizeWidget.gameObject);
			float cardScreenHeightDesired = (float)Screen.height * 0.6f;
			float scale = cardScreenHeightDesired / cardHeightInPixels;
			view.transform.localScale = new Vector3(scale, scale, 1.0f);
		}
    
		private IEnumerator AnimatePlayingCard()
		{
			PlayCardAction action = gameAction as PlayCardAction;
			// Failed plays and a null card animate nothing; the later hooks still run their own
			// checks.
			if (action.IsSuccessful && action.CardToPlay != null)
			{
				Card card = action.CardToPlay;
				UICardLocation playArea = null;
				bool showFullCard = false;
				// Looked up before any layout changes; null when the card has no view yet.
				UICardView view = UIGameView.Instance.FindCardViewForCard(card);

				if (UIGameView.Instance.IsTutorialMode)
				{
					// The tutorial handler runs to completion before the sound and any animation.
					yield return StartCoroutine(UIGameView.Instance.HandleTutorialSpecialActionEvent(TutorialSpecialAction.CardPlayed, action.CardToPlay.Identifier));
				}

				PlaySoundEffect();

                TurnTakerController activeTTC = UIGameView.Instance.GameController.ActiveTurnTakerController;

                // Picks the destination. Villain and environment cards go to their shared areas
                // with a preview. A hero's own card, played on its own turn, goes to its play area
                // without a preview. Anything else gets a preview but leaves playArea null, so no
                // view is added at the end.
                if (action.TurnTakerController.TurnTaker.IsVillain)
                {
                    playArea = UIGameView.Instance.currentView.villainCardsInPlayArea;
                    showFullCard = true;
                }
                else if (action.TurnTakerController.TurnTaker.IsEnvironment)
                {
                    playArea = UIGameView.Instance.currentView.environmentCardsInPlayArea;
                    showFullCard = true;
                }
                else if (action.TurnTakerController == activeTTC && action.CardToPlay.Owner == activeTTC.TurnTaker)
				{
					UICardLocation heroPlayArea = UIGameView.Instance.FindCardLocation(action.TurnTakerController.TurnTaker.PlayArea);

					// A view elsewhere (for example in hand) is removed and its old location
					// relaid out, so the card is not shown twice once added here. If the view is
					// already in the play area, that area is only relaid out and playArea stays
					// null, so the view is not added again.
					if (view == null || view.Location != heroPlayArea)
					{
						playArea = heroPlayArea;
						if (view != null && view.Location != null)
						{
							view.Location.RemoveCardViewForCard(action.CardToPlay);
							yield return StartCoroutine(view.Location.RefreshLayout());
						}
					}
					else
					{
						yield return StartCoroutine(view.Location.RefreshLayout());
					}
				}
				else
				{
					showFullCard = true;
				}

				if (showFullCard)
				{
                    GameObject fullCardParent = UIGameView.Instance.TemporaryFullCardPanel.gameObject;
                    bool? overrideFlipped = null;
                    
                    // Closed-hand cards force the preview face up; otherwise null leaves the
                    // factory's default.
                    if (MultiplayerManager.IsClosedHandView(action.CardToPlay))
                    {
                        overrideFlipped = false;
                    }

					GameObject fullCardObject = UICardViewFactory.CreateCard(action.CardToPlay, UICardViewFactory.CardType.FullCard, fullCardParent, true, true, false, false, true, overrideFlipped);
					UIDepthManagedDragDropContainer container = fullCardParent.GetComponent<UIDepthManagedDragDropContainer>();
					// Puts the preview above the other items in the temporary panel.
					container.AddDepthManagedItemToTop(fullCardObject);

					UICardView bigCard = fullCardObject.GetComponent<UICardView>();
					// The view and its counter are added together to keep both lists aligned.
					_fullCardViews.Add(bigCard);
                    _fullCardHideRequests.Add(0);
					PositionCardView(bigCard);

					// Sizes are in root units: card width times its scale, screen width times the
					// adjustment, and padding at 1% of screen width.
					float adjustment = UIRoot.GetPixelSizeAdjustment(bigCard.resizeWidget.gameObject);
					float actualWidth = bigCard.resizeWidget.width * bigCard.transform.localScale.x;
					float screenWidth = (float)Screen.width * adjustment;
					float padding = screenWidth * 0.01f;

					Vector3 targetLocation = bigCard.transform.localPosition;
					Vector3 startLocation = bigCard.transform.localPosition;

					// Anchors then apply only on enable rather than being re-applied while the
					// tween moves the card.
					bigCard.resizeWidget.updateAnchors = UIRect.AnchorUpdate.OnEnable;

					// Hero and villain cards slide in from the left; all others slide in from the
					// right. Example: screenWidth 1000, actualWidth 300, padding 10 give leftEdge
					// -500, target -500+10+150 = -340 and start -500-10-150 = -660, fully off
					// screen.
					if (action.CardToPlay.IsHero || action.CardToPlay.IsVillain)
					{
						float leftEdge = -screenWidth / 2.0f;
						targetLocation.x = leftEdge + padding + actualWidth / 2;
						startLocation.x = leftEdge - padding - actualWidth / 2;
					}
					else
					{
						float rightEdge = screenWidth / 2.0f;
						targetLocation.x = rightEdge - padding - actualWidth / 2;
						startLocation.x = rightEdge + padding + actualWidth / 2;
					}

					bigCard.transform.localPosition = startLocation;

					yield return StartCoroutine(HOTween.To(bigCard.transform, GameConstants.CardPlayFullCardAppearDuration, new TweenParms().Prop("localPosition", targetLocation).Ease(EaseType.EaseInOutQuart)).WaitForCompletion());

					ShowForDuration showForDuration = bigCard.resizeWidget.GetComponent<ShowForDuration>();

					// After the hold the preview stays up until DidPerformAction dismisses it.
					yield return StartCoroutine(showForDuration.Show(GameConstants.CardPlayFullCardShowDuration));
				}

				// Polls once per frame until no foreground element blocks this action.
				while (UIGameView.Instance.IsForegroundElementPresent(this))
				{
					yield return null;
				}

				string identifier = action.CardToPlay.Owner.Identifier;

				// Only owners that have a character panel get the cutout refresh.
				if (UIGameView.Instance.characterPanels.ContainsKey(identifier))
				{
					UICharacterPanel panel = UIGameView.Instance.characterPanels[identifier];

					UICharacterCutout cutout = panel.GetCutoutForCard(action.CardToPlay);

					if (cutout != null)
					{
						yield return StartCoroutine(cutout.UpdateCutoutSpritesAsync());
						cutout.MakeVisible(true, true);
					}
				}

				// The view is added at the top of the play area only when the card enters play and
				// a destination was chosen; otherwise a warning is logged.
				if (action.EntersPlay)
				{
					if (playArea != null)
					{
						playArea.AddCardViewForCard(action.CardToPlay, UICardLocation.DepthLocation.TOP, true, false, true);
						yield return StartCoroutine(playArea.RefreshLayout());
					}
					else
					{
						Debug.LogWarning("Not adding a card view for " + action.CardToPlay + " since playArea is null.");
					}
				}
				else
				{
					Debug.LogWarning("Not adding a card view for " + action.CardToPlay + " because EntersPlay is false.");
				}
			}
		}

		public override IEnumerator WillPerformAction()
		{
			PlayCardAction action = gameAction as PlayCardAction;
			Card card = action.CardToPlay;
			_wasClosedHandView = MultiplayerManager.IsClosedHandView(card);
			yield return null;
		}

		public override IEnumerator WillApplyActionChanges()
		{
            yield return StartCoroutine(AnimatePlayingCard());
		}

		public override IEnumerator DidApplyActionChanges()
		{
			PlayCardAction action = gameAction as PlayCardAction;
			Card card = action.CardToPlay;
			bool isClosedHandView = MultiplayerManager.IsClosedHandView(card);

			UICardView cardView = UIGameView.Instance.FindCardViewForCard(card);
			// A flip plays only if the closed-hand status differs from the one captured before the
			// play and the card's view sits in a location.
			if (_wasClosedHandView != isClosedHandView && cardView != null && cardView.Location != null)
			{
				yield return StartCoroutine(PerformFlipAnimation(card));
				yield return StartCoroutine(cardView.Location.RefreshLayout());
			}

			if (action.IsSuccessful && action.CardToPlay != null)
			{
				IEnumerable<UICardView> views = UIGameView.Instance.FindAllCardViews();
				// Refreshes the cards-under display of every card view, not only the played
				// card's.
				foreach (UICardView view in views)
				{
					view.UpdateCardsUnder();
				}
			}

			yield return null;
		}

		public override IEnumerator DidPerformAction()
		{
			PlayCardAction action = gameAction as PlayCardAction;

			if (action.IsSuccessful && action.CardToPlay != null)
			{
				yield return StartCoroutine(DismissAssociatedCard(action.CardToPlay, true));

				// Runs the extra check only for cards with this identifier, and only once the
				// system clock has passed a fixed cutoff.
				if (action.CardToPlay.Identifier == "MegaComputer" && DateTime.Now >= new DateTime(2016, 1, 1))
				{
					yield return StartCoroutine(MegaComputerCheckAndDisplay(action));
				}                                                
			}

			yield return null;
		}

		/// <summary>
		/// Finds the first preview for the card and, if animated, fades its alpha to 0 before
		/// removing it from both lists at the same index and destroying it. Does nothing if there
		/// is no preview.
		/// </summary>
		public IEnumerator DismissAssociatedCard(Card card, bool animated)
		{
			UICardView fullCard = _fullCardViews.FirstOrDefault<UICardView>(v => v.Card == card);
			if (fullCard != null)
			{
				if (animated)
				{
					yield return StartCoroutine(HOTween.To(fullCard.resizeWidget, GameConstants.CardPlayFullCardDisappearDuration, new TweenParms().Prop("alpha", 0.0f).Ease(EaseType.EaseInQuart)).WaitForCompletion());
				}
				// The index is taken before removal, so the counter at the matching position can
				// be removed.
				int index = _fullCardViews.IndexOf(fullCard);
				_fullCardViews.Remove(fullCard);
                _fullCardHideRequests.RemoveAt(index);
				UICardViewFactory.DestroyCardView(fullCard);
			}
		}

		/// <summary>
		/// Destroys every preview without animation; walking backwards keeps RemoveAt(i) pointing
		/// at the matching counter as the lists shrink.
		/// </summary>
		public void HideAllAssociatedCards()
		{
			for (int i = _fullCardViews.Count() - 1; i >= 0; i--)
			{
				UICardView fullCard = _fullCardViews.ElementAt(i);
				_fullCardViews.Remove(fullCard);
                _fullCardHideRequests.RemoveAt(i);
				UICardViewFactory.DestroyCardView(fullCard);
			}
		}

		/// <summary>
		/// Shows the intervene sequence only when the environment has this identifier and exactly
		/// three cards with the checked identifier are in play and not under another card; with two
		/// or four, nothing is shown.
		/// </summary>
		private IEnumerator MegaComputerCheckAndDisplay(PlayCardAction action)
		{
			TurnTakerController env = action.GameController.FindEnvironmentTurnTakerController();
			if (env != null && env.TurnTaker.Identifier == "Megalopolis")
			{
				IEnumerable<Card> megaComputers = action.GameController.FindCardsWhere(c => c.Identifier == "MegaComputer" && c.IsInPlayAndNotUnderCard, true);
				if (megaComputers.Count() == 3)
				{
					yield return StartCoroutine(UIGameView.Instance.ShowMegaComputerIntervene());
				}
			}
		}
	}
}

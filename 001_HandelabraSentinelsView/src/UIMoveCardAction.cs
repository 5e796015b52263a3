using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;

namespace Handelabra.Sentinels.View
{
	public class UIMoveCardAction : UIGameAction
	{
        [NonSerialized]
        private Location _originLocation;
		[NonSerialized]
		private bool _wasClosedHandView;
		
		public UIMoveCardAction()
		{
		}

		public override IEnumerator WillApplyActionChanges()
		{
			MoveCardAction action = gameAction as MoveCardAction;
			// Captured before the engine applies the move, because afterwards CardToMove.Location
			// is already the destination.
			_originLocation = action.CardToMove.Location;
			yield return null;
		}

		public override IEnumerator WillPerformAction()
        {
            MoveCardAction action = gameAction as MoveCardAction;
            Card card = action.CardToMove;

			// Sampled before the move so DidApplyActionChanges can compare it with the visibility
			// afterwards and flip only on a change.
			_wasClosedHandView = MultiplayerManager.IsClosedHandView(card);
			yield return null;
        }

		public override IEnumerator DidApplyActionChanges()
		{
			Debug.Log("UIMoveCardAction DidApplyActionChanges");
			MoveCardAction action = gameAction as MoveCardAction;
			Card card = action.CardToMove;
			
			UICardView cardView = UIGameView.Instance.FindCardViewForCard(action.CardToMove);
			// The old view is removed and its pile relaid out before a new view is added, so the
			// card never shows in two places.
			if (cardView != null
                && cardView.Location != null)
			{
				Debug.Log("Removing card view " + cardView + " from location " + cardView.Location);
				cardView.Location.RemoveCardViewForCard(action.CardToMove);
				yield return StartCoroutine(cardView.Location.RefreshLayout());
			}

			// Add a new card view if moving to a new location.
			UICardLocation location = UIGameView.Instance.FindCardLocation(action.Destination);
			// A null location means the destination has no on-screen pile; the card then simply
			// vanishes from view.
			if (location != null)
			{
				Debug.Log("Adding card view to location " + location);
				if (action.Destination.Name == LocationName.NextToCard)
				{
					// It makes more sense for cards next to other cards to just add the new card on top
					// otherwise all the cascading depths get really confusing when you decrement the location
					// depth and then get to 1 and stack a bunch of cards one right on top of the other.
					UICardView newCard = location.AddCardViewForCard(action.CardToMove, UICardLocation.DepthLocation.BOTTOM); 
					// Assumes a NextToCard destination always has an owner card with a view; a
					// null parent here would throw.
					UICardView newCardParent = UIGameView.Instance.FindCardViewForCard(action.Destination.OwnerCard);
					newCard.ApplyRotation();
					newCard.MarkAsChanged();

					newCardParent.MarkAsChanged();

					yield return StartCoroutine(newCard.Location.RefreshLayout());
					// The short pause lets the stacked card settle before the parent's pile
					// reflows around it.
					yield return new WaitForSeconds(0.25f);
					yield return StartCoroutine(newCardParent.Location.RefreshLayout());
				}
				else
				{
					UICardView newCard = location.AddCardViewForCard(action.CardToMove, UICardLocation.DepthLocation.BOTTOM).GetComponent<UICardView>();
					yield return StartCoroutine(location.RefreshLayout());
				}
			}

			// If we have changed card visibility, we need to flip it.
			bool isClosedHandView = MultiplayerManager.IsClosedHandView(card);
			if (_wasClosedHandView != isClosedHandView)
			{
				// Not awaited, so the flip runs alongside the rest of this handler.
				StartCoroutine(PerformFlipAnimation(card));
			}

			// if we know the moved card was moved to under another card
			// we need to move the card it moved under underneath it in the hierarchy
			// to stop it clipping when dragging it up
			if(action.Destination.Name == LocationName.UnderCard)
			{
				UICardView cardv = UIGameView.Instance.FindCardViewForCard(action.Destination.OwnerCard);
				Debug.Log("Moving to under a card, updating it.", cardv);
				if (cardv != null)
				{
					cardv.UpdateCardsUnderAndRepositionContainer();
				}
			}
			// the same must hold when we move back out from under a card
			else if(_originLocation.Name == LocationName.UnderCard)
			{
				UICardView cardv = UIGameView.Instance.FindCardViewForCard(_originLocation.OwnerCard);
				Debug.Log("Moving out from under a card, updating it.", cardv);
				if (cardv != null)
				{
					cardv.UpdateCardsUnderAndRepositionContainer();
				}
			}

			// Play discard sound effect if moving from a deck to a trash.
			if (_originLocation.IsDeck && action.Destination.IsTrash)
			{
				GetComponent<UIDiscardCardAction>().PlaySoundEffect();
			}

			// Cleanup
            _originLocation = null;

			// This has been modified to trigger whenever the player knows about the move card action so
			// it can also report destroyed cards that went into the trash the player knows about to the other players.
			Debug.Log("DecisionSources: " + action.DecisionSources);
			// Only in an online room are messages built, telling other players what a hero did
			// with a card.
			if (MultiplayerManager.IsInRoom && action.DecisionSources != null)
			{
				var decision = action.DecisionSources.Where(
					d => (d is SelectCardDecision || d is YesNoCardDecision || d is Handelabra.Sentinels.Engine.Controller.MoveCardDecision)
					&& d.HeroTurnTakerController != null
				).LastOrDefault();
				
				string output = null;
				if (decision != null)
				{
					var hero = decision.HeroTurnTakerController.HeroTurnTaker;
					string heroID = hero.Identifier;

					// Reads "their" when the hero owns the destination, otherwise the owner's
					// name, e.g. "Legacy's".
					string who = hero == action.Destination.OwnerTurnTaker ? "their" :  action.Destination.OwnerTurnTaker.Name + "'s";
					Debug.Log("HeroID: " + heroID);
					
					if (MultiplayerManager.ShouldShowMessageToNonControllingHeroes(hero))
					{
						// Revealed or trash origins get the "moves ... from" wording; all other
						// origins take the discard or next-to/under branch.
						if (action.Origin.IsRevealed || action.Origin.IsTrash)
						{
							string from = null;
							if (action.Origin.IsRevealed)
							{
								from = hero.Name + " moves revealed card " + action.CardToMove.Title;
							}
							else if (action.Origin.IsTrash)
							{
								from = hero.Name + " moves " + action.CardToMove.Title + " from " + who + " trash";
							}
							
							if (from != null)
							{
								if (action.Destination.IsHand)
								{
									output = from + " into " + who + " hand.";
								}
								else if (action.Destination.IsTrash)
								{
									output = from + " into " + who + " trash.";
								}
								else if (action.Destination.IsDeck)
								{
									// Should say on top or below depending on non default action.ToBottom flag
									if (!action.ToBottom)
									{
										output = from + " on top of " + who + " deck.";
									}
									else
									{
										output = from + " on the bottom of " + who + " deck.";
									}
								}
							}
						}
						else
						{
							if (action.Origin.IsHand || action.Origin.IsDeck)
							{
								if (action.Destination.IsTrash)
								{
									output = hero.Name + " discards " + action.CardToMove.Title + ".";
								}
							}
							
							// Checked after the discard test, so a next-to or under destination
							// overwrites a discard message.
							if (action.Destination.IsNextToCard && action.Destination.OwnerCard != null)
							{
								output = hero.Name + " moves " + action.CardToMove.Title + " next to " + action.Destination.OwnerCard.Title + ".";
							}
							else if (action.Destination.IsUnderCard && action.Destination.OwnerCard != null)
							{
								output = hero.Name + " moves " + action.CardToMove.Title + " under " + action.Destination.OwnerCard.Title + ".";
							}
						}
					}
					else
					{
						Debug.Log("This player is controlling the hero, no need to show message.");
					}
				}
				else
				{
					Debug.Log("Decision sources where null or of an unsupported type.");
				}

				// A null output means no wording fits this move; nothing is shown.
				if (output != null)
				{
					// The card stays highlighted only while the prompt is up and is cleared once
					// it ends.
					UIGameView.Instance.ShowRelatedCard(action.CardToMove);
					yield return StartCoroutine(UIGameView.Instance.ShowPromptForDuration(output, GameConstants.PromptDuration));
					UIGameView.Instance.ClearRelatedCard();
				}
				else
				{
					Debug.LogWarning("No output defined for this MoveCardAction.");
				}
			}

			yield return null;
		}
	}
}

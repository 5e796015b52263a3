/*
 * Moves the views of a batch of cards to the destination location's view. WillApplyActionChanges
 * runs before the engine moves anything and records which cards own an under-card pile that loses
 * or gains cards. DidApplyActionChanges moves the views, relays out each touched location and
 * refreshes those owners. It then clears the set for the next use.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class UIBulkMoveCardsAction : UIGameAction
	{
		/// <summary>
		/// Filled before the move, because it reads each card's location as it stands before the
		/// engine applies the change.
		/// </summary>
		private HashSet<Card> cardsToUpdateCardsUnder = new HashSet<Card>();

		public override IEnumerator WillApplyActionChanges()
		{
			BulkMoveCardsAction action = gameAction as BulkMoveCardsAction;
			foreach (Card card in action.CardsToMove)
			{
				if (card.Location.Name == LocationName.UnderCard)
				{
					this.cardsToUpdateCardsUnder.Add(card.Location.OwnerCard);
				}
			}
			if (action.Destination.Name == LocationName.UnderCard)
			{
				this.cardsToUpdateCardsUnder.Add(action.Destination.OwnerCard);
			}
			yield return null;
		}

		public override IEnumerator DidApplyActionChanges()
		{
			BulkMoveCardsAction action = gameAction as BulkMoveCardsAction;

			var views = UIGameView.Instance.FindCardViewsForCards(action.CardsToMove);

			// The relayout list starts with each view's current location. A location that a moved
			// view sits next to is dropped from the list, and the destination is added once.
			var locations = views.Select(v => v.Location).ToList();
			foreach (UICardView view in views)
			{
				if (view.NextToCardLocation != null && locations.Contains(view.NextToCardLocation))
				{
					locations.Remove(view.NextToCardLocation);
				}
				if (view.Location != null)
				{
					view.Location.RemoveCardViewForCard(view.Card);
				}
				UICardLocation newLocation = UIGameView.Instance.FindCardLocation(action.Destination);
				if (newLocation == null)
				{
					Debug.LogWarning("Could not find card location for location " + action.Destination);
				}
				else
				{
					// Each card is added at the bottom depth of the destination. If the
					// destination has no view, the card's view has already been taken out of its
					// old location and only a warning is logged.
					newLocation.AddCardViewForCard(view.Card, UICardLocation.DepthLocation.BOTTOM);
					if (!locations.Contains(newLocation))
					{
						locations.Add(newLocation);
					}
				}
			}

			foreach (UICardLocation location in locations)
			{
				yield return base.StartCoroutine(location.RefreshLayout());
			}

			foreach (Card card in this.cardsToUpdateCardsUnder)
			{
				UICardView cardView = UIGameView.Instance.FindCardViewForCard(card);
				if (cardView != null)
				{
					cardView.UpdateCardsUnderAndRepositionContainer();
				}
			}

			this.cardsToUpdateCardsUnder.Clear();
		}
	}

}

/*
 * Orders a table's card views before layout. Two cards in the same location are ordered by the
 * location's rules. Cards in different locations are ordered by play order and then by identifier.
 * Children without a card view or card go after those that have one.
 */
using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class UICardLocationTable : UISmoothTable
	{
		protected override void Sort (List<Transform> list)
		{
			list.Sort (delegate(Transform x, Transform y) {
				UICardView xCardView = x.GetComponent<UICardView> ();
				UICardView yCardView = y.GetComponent<UICardView> ();
				if (xCardView != null && xCardView.Card != null && yCardView != null && yCardView.Card != null) {
					// The branch below tests only x's card flags, which holds because both cards
					// share one location.
					if (xCardView.Card.Location == yCardView.Card.Location) {
						int? xIndex = xCardView.Card.Location.Cards.IndexOf(xCardView.Card);
						int? yIndex = yCardView.Card.Location.Cards.IndexOf(yCardView.Card);
						// decks, hands and cards underneath are sorted by identifier, trash by reverse order, others by order
						if (xCardView.Card.IsInHand || xCardView.Card.IsInDeck || xCardView.Card.IsUnderCard) {
							int shuffleResult = xCardView.Card.Identifier.CompareTo(yCardView.Card.Identifier);
							// cards with the same identifier fall back to their order in the owner's full card list
							if (shuffleResult == 0) {
								// The tie-break uses each card's index in the owner's full card
								// list, which gives duplicate identifiers a fixed order.
								IEnumerable<Card> decklist = xCardView.Card.Owner.GetAllCards(true);
								xIndex = decklist.IndexOf(xCardView.Card);
								yIndex = decklist.IndexOf(yCardView.Card);
								shuffleResult = xIndex.Value.CompareTo(yIndex.Value);
							}
							return(shuffleResult);
						}
						else if(xCardView.Card.IsInTrash)
						{
							return( yIndex.Value.CompareTo(xIndex.Value) );
						}
						return( xIndex.Value.CompareTo(yIndex.Value) );
					}
					else {
						// A card with a PlayIndex goes before one without. For example, PlayIndex
						// 2 against none returns -1, and two cards without a PlayIndex fall back
						// to identifier order.
						if (xCardView.Card.PlayIndex != null && yCardView.Card.PlayIndex != null) {
							return (xCardView.Card.PlayIndex.Value.CompareTo (yCardView.Card.PlayIndex.Value));
						} else if(xCardView.Card.PlayIndex != null) {
							return -1;
						} else if(yCardView.Card.PlayIndex != null) {
							return 1;
						} else {
							return (xCardView.Card.Identifier.CompareTo (yCardView.Card.Identifier));
						}
					}
				}

				// The two checks below push a child without a card after one that has a card; two
				// cardless children compare equal.
				if (xCardView == null || xCardView.Card == null) {
					if (yCardView != null && yCardView.Card != null) {
						return 1;
					}
				}

				if (yCardView == null || yCardView.Card == null) {
					if (xCardView != null && xCardView.Card != null) {
						return -1;
					}
				}
				return 0;
			});
		}
	}
}

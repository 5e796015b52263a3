/*
 * Hand table ordering that skips the location and play-order rules of the base table. Cards sort
 * by identifier, with ties broken by their index in the owner's full card list, and views without
 * a card go last.
 */
using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class UIHandTable : UICardLocationTable
	{
		protected override void Sort (List<Transform> list)
		{
			list.Sort (delegate(Transform x, Transform y) {
				UICardView xCardView = x.GetComponent<UICardView>();
				UICardView yCardView = y.GetComponent<UICardView>();
				// Returns 0 when neither side has a card view, or when both views lack a card.
				// Otherwise the side missing a view or card sorts after the other.
				if (xCardView == null && yCardView == null || xCardView != null && yCardView != null && xCardView.Card == null && yCardView.Card == null) {
					return 0;
				} else if (xCardView == null || xCardView.Card == null) {
					return 1;
				} else if (yCardView == null || yCardView.Card == null) {
					return -1;
				} else {
					int shuffleResult = xCardView.Card.Identifier.CompareTo(yCardView.Card.Identifier);
					// cards with the same identifier fall back to their order in the owner's full card list
					if (shuffleResult == 0) {
						IEnumerable<Card> decklist = xCardView.Card.Owner.GetAllCards(true);
						int? xIndex = decklist.IndexOf(xCardView.Card);
						int? yIndex = decklist.IndexOf(yCardView.Card);
						shuffleResult = xIndex.Value.CompareTo(yIndex.Value);
					}
					return shuffleResult;
				}
			});
		}
	}
}

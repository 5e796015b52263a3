/*
 * After a successful draw that produced a card, plays the draw animation whichever hero drew. The
 * card is added to the hand area only when the drawing hero is the active turn taker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIDrawCardAction : UIGameAction
	{
		public override IEnumerator DidApplyActionChanges()
		{
			DrawCardAction action = gameAction as DrawCardAction;
			if (action.IsSuccessful && action.DrawnCard != null)
			{
				// perform the card flip animation
				yield return base.StartCoroutine(PerformDrawCardAnimation(action.DrawnCard));

				// add the card view to the hand
                TurnTaker activeTurnTaker = UIGameView.Instance.GameController.ActiveTurnTaker;
                if (action.HeroTurnTaker == activeTurnTaker)
                {
					UICardView cardView = UIGameView.Instance.heroLayout.handArea.AddCardViewForCard(action.DrawnCard, UICardLocation.DepthLocation.TOP, true, false, true);
					// The new view starts at the hand area's origin before RefreshLayout arranges
					// the hand.
					cardView.transform.localPosition = Vector3.zero;
					yield return base.StartCoroutine(UIGameView.Instance.heroLayout.handArea.RefreshLayout());
				}
			}
			yield return null;
		}
	}

}

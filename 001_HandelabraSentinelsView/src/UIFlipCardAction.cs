/*
 * After a card flip, runs the shared flip animation for the flipped card and its turn taker,
 * without checking whether the action succeeded.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
	public class UIFlipCardAction : UIGameAction
	{
		public override IEnumerator DidApplyActionChanges()
		{
			FlipCardAction action = this.gameAction as FlipCardAction;
			Card card = action.CardToFlip.Card;
			TurnTaker turnTaker = action.CardToFlip.TurnTaker;
			yield return base.StartCoroutine(PerformFlipAnimation(card, turnTaker));
		}
	}
}

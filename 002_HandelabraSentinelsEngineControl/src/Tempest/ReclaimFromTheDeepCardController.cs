/*
 * Each player may move any card from their trash to the top of their deck, since the criteria
 * accept every card. After that, a card is drawn.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Linq;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
	public class ReclaimFromTheDeepCardController : Handelabra.Sentinels.Engine.Controller.CardController
	{
		public ReclaimFromTheDeepCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			// All players may move a card from their trash to the top of their deck
			IEnumerator moveE = EachPlayerMayMoveACardFromTheirTrashToTheTopOfTheirDeck(new LinqCardCriteria((Card c) => true));

			// Then, draw a card
			IEnumerator draw = DrawCard();

			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(moveE);
				yield return GameController.StartCoroutine(draw);
			}
			else
			{
				// Both iterators are exhausted back to back before the single null yield, so the
				// draw still comes after the moves, just as it does in the Unity branch.
				GameController.ExhaustCoroutine(moveE);
				GameController.ExhaustCoroutine(draw);
				yield return null;
			}
			yield break;
		}
	}
}

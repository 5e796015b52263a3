using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Handelabra.Sentinels.Engine.Controller.NightMist
{
	public class StarshieldNecklaceCardController : CardController
	{
		public StarshieldNecklaceCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		// At the end of your turn, you may discard a card. If you do, regain HP equal to that card's magic number.
		public override void AddTriggers()
		{
			// Fires only at the end of this card's owner's turn.
			AddEndOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(DiscardToGainHPResponse), new[] { TriggerType.DiscardCard, TriggerType.GainHP }, null);
		}

		// At the end of your turn, you may discard a card. If you do, regain HP equal to that card's magic number.
		private IEnumerator DiscardToGainHPResponse(PhaseChangeAction action)
		{
			List<SelectCardDecision> discardCard = new List<SelectCardDecision>() { };
			// The discard is optional. If the player declines, no discard is recorded and no HP is
			// gained.
			IEnumerator coroutine = SelectAndDiscardCard(HeroTurnTakerController, true, null, discardCard);

			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			// if they actually did discard a card (instead of selecting not to), gain HP
			if (DidDiscardCards(discardCard))
			{
				Card discarded = discardCard.First().SelectedCard;

				// A discarded card without a magic number gives no HP. A card with magic number 3
				// regains 3 HP.
				if (discarded.MagicNumber != null)
				{
					coroutine = GainHP(CharacterCard, discarded.MagicNumber.Value);

					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
					}
					else
					{
						GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}
				}
			}
		}
	}
}

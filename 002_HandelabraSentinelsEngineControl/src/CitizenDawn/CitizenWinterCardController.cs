/*
 * At the end of its owner's turn, DealDamageResponse has this card deal 2 cold damage to each card
 * matching IsHero, while Play only yields once.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class CitizenWinterCardController : CardController
	{
		public CitizenWinterCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			base.AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
		}

		public override IEnumerator Play()
		{
			yield return null;
			yield break;
		}

		private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
		{
			// Nothing is dealt until this coroutine is started or exhausted below, and that
			// happens once for each end-of-turn trigger.
			IEnumerator dealDamageE = this.DealDamage(base.Card, (Card card) => card.IsHero, 2, DamageType.Cold, false);
			if (UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}
			yield break;
		}
	}
}

/*
 * At the end of its owner's turn, DealDamageResponse has this card deal 3 fire damage to every
 * card matching IsHero; playing it has no other effect.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class CitizenHammerCardController : CardController
	{
		public CitizenHammerCardController(Card card, TurnTakerController turnTakerController)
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
		}

		private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
		{
			// Only the damage coroutine is built here. The branch below either hands it to Unity
			// through StartCoroutine and waits, or runs it to the end with ExhaustCoroutine before
			// yielding once.
			IEnumerator dealDamageE = this.DealDamage(base.Card, (Card card) => card.IsHero, 3, DamageType.Fire, false);
			if(UseUnityCoroutines)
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

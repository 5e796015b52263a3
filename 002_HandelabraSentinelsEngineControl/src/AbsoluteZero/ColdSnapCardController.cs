/*
 * On the environment's turn, this deck's character card deals 1 cold damage to every non-hero
 * target through a start-of-turn trigger; playing the card does nothing else.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
	public class ColdSnapCardController : CardController
	{
		public ColdSnapCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
            // At the start of the environment turn, Cold Snap deals 1 cold damage to all non hero targets.
            AddStartOfTurnTrigger((TurnTaker tt) => tt.IsEnvironment, StartOfTurnResponse, TriggerType.DealDamage);
		}

		public override IEnumerator Play()
		{
			yield return null;
		}

        private IEnumerator StartOfTurnResponse(PhaseChangeAction phaseChange)
        {
			// The source is the character card, not this card, so effects keyed to that card's
			// cold damage (such as Focused Apertures) also apply here.
			IEnumerator dealDamageE = DealDamage(CharacterCard, (Card card) => !card.IsHero, 1, DamageType.Cold);
			// Under Unity the damage runs through the controller's coroutine scheduler; otherwise
			// it is exhausted inline and one null is yielded.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}
        }
	}
}

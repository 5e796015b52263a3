/*
 * Plays a strike in which the character card deals 1 toxic damage to non-villain targets.
 * Afterwards the card keeps a trigger that heals the character card after every power use.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
	public class FinalEvolutionCardController : CardController
	{
		public FinalEvolutionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{

		}
        public override IEnumerator Play()
        {
            // The criteria is !c.IsVillain rather than c.IsHero, so any non-villain target is hit,
            // including ones that are not heroes.
            IEnumerator coroutine = DealDamage(CharacterCard, (Card c) => !c.IsVillain, 1, DamageType.Toxic);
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
        public override void AddTriggers()
        {
            // The predicate always returns true, so every UsePowerAction fires the trigger,
            // whoever uses the power. It fires After, once the power has resolved.
            AddTrigger((UsePowerAction a) => true, GainHPResponse, TriggerType.GainHP, TriggerTiming.After);
        }
        private IEnumerator GainHPResponse(UsePowerAction usePower)
        {
            // Each use of a power heals the character card by 2; three powers used in one round
            // give 6 HP.
            IEnumerator coroutine = GainHP(CharacterCard, 2);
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

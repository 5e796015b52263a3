/*
 * A drug card for Spite that does nothing when played. At the end of each of its owner's turns,
 * Spite's character card deals 1 Infernal damage to every target that isn't a villain. Its
 * indestructibility comes from DrugCardController.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public class DemonsKissCardController : DrugCardController
    {
        public DemonsKissCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            AddEndOfTurnTrigger(TurnTaker, DealInfernalDamageResponse, TriggerType.DealDamage);
        }

        private IEnumerator DealInfernalDamageResponse(PhaseChangeAction phaseChange)
        {
            // ...Spite deals all non-villain targets 1 Infernal Damage. ... 
            IEnumerator coroutine = DealDamage(CharacterCard, (Card c) => !c.IsVillain, 1, DamageType.Infernal);
            // Both branches run the same damage coroutine. Under Unity the engine schedules it;
            // otherwise it is drained in place and one null is yielded so the caller still sees a
            // step.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}

/*
 * Destroys a victim card chosen by the decision maker, once when this card is played and again
 * each time its character card deals 4 or more damage that actually lands. Play and the trigger
 * response build the same victim selection and run it through the same coroutine pattern.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public class CollateralDamageCardController : CardController
    {
        public CollateralDamageCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            IEnumerator destroy = SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria((Card c) => c.IsVictim, "victim"));
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(destroy);
            }
            else
            {
                GameController.ExhaustCoroutine(destroy);
                yield return null;
            }
            yield break;
        }

        public override void AddTriggers()
        {
            // The trigger runs after the damage action, so DidDealDamage is settled: a 3-damage
            // hit does not qualify, and neither does a 5-damage hit that dealt no damage.
            base.AddTrigger<DealDamageAction>((DealDamageAction dd) => dd.DamageSource == CharacterCard && dd.Amount >= 4 && dd.DidDealDamage, DestroyAVictimCardResponse, TriggerType.DestroyCard, TriggerTiming.After);
        }

        private IEnumerator DestroyAVictimCardResponse(DealDamageAction damage)
        {
            IEnumerator destroy = SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria((Card c) => c.IsVictim, "victim"));
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(destroy);
            }
            else
            {
                GameController.ExhaustCoroutine(destroy);
                yield return null;
            }
            yield break;
        }
    }
}

/*
 * Playing the mine does nothing. When it is destroyed, it deals 2 sonic damage to hero targets
 * with the mine itself as the source, and hands each damage result to
 * TargetsDealtDamageCannotDealDamageUntilTheStartOfNextTurnResponse.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class SonicMineCardController :  CardController
    {
        public SonicMineCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            AddWhenDestroyedTrigger(DestroyedResponse, TriggerType.DealDamage );
        }

        private IEnumerator DestroyedResponse(DestroyCardAction destroy)
        {
            // The source is this.Card rather than the character card, so increases tied to the
            // character's damage, such as Charged Attacks, do not apply here.
            IEnumerator dealDamageE = DealDamage(this.Card, (Card card) => card.IsHero, 2, DamageType.Sonic, false, false, null, null, TargetsDealtDamageCannotDealDamageUntilTheStartOfNextTurnResponse);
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

/*
 * While its triggers are active, any damage dealt to this turn taker's character card is reduced
 * by 1. Playing it has no immediate effect, since Play only yields once.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
    public class LivingForceFieldCardController : CardController
    {
        public LivingForceFieldCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == CharacterCard, 1);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
    }
}

/*
 * Adds 1 to damage whose source is this turn taker's character card, for as long as its triggers
 * are active. Play itself yields once and does nothing else.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
    public class SurgeOfStrengthCardController : CardController
    {

        public SurgeOfStrengthCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            AddIncreaseDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource == CharacterCard, 1);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
    }
}

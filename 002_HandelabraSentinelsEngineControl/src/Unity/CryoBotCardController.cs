/*
 * This golem ignores cold damage aimed at it. When it is dealt any other damage, it answers with 1
 * cold damage, but never against hero cards.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class CryoBotCardController : MechanicalGolemCardController
    {
        public CryoBotCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            this.AddImmuneToDamageTrigger((DealDamageAction dd) => dd.Target == this.Card && dd.DamageType == DamageType.Cold);

            // The `!c.IsHero` filter keeps the retaliation off heroes, so friendly fire against
            // this golem goes unanswered.
            this.AddCounterDamageTrigger((DealDamageAction dd) => dd.Target == this.Card, this.Card, null, 1, DamageType.Cold, (Card c) => !c.IsHero, false, null);
        }
    }
}

/*
 * This golem takes 1 less damage and pulls damage aimed at other hero targets onto itself.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class StealthBotCardController : MechanicalGolemCardController
    {
        public StealthBotCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            this.AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == this.Card, 1);

            // Redirected hits also pass through the 1-point reduction above, so 4 damage meant for
            // a hero lands here as 3.
            this.AddRedirectDamageTrigger((DealDamageAction dd) => dd.Target != this.Card && dd.Target.IsHero, this.Card, true);
        }
    }
}

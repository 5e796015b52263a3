/*
 * This golem takes 1 less damage. At the end of its owner's turn, it deals 3 energy damage to one
 * selected target.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class PlatformBotCardController : MechanicalGolemCardController
    {
        public PlatformBotCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // For example, 3 damage dealt to this card becomes 2.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == this.Card, 1);

            // The filter `c => true` allows any target, including heroes, and this card is the
            // damage source.
            this.AddDealDamageAtEndOfTurnTrigger(this.TurnTaker, this.Card, (Card c) => true, TargetType.SelectTarget, 3, DamageType.Energy, false, false, 1, 1, null, null);
        }
    }
}

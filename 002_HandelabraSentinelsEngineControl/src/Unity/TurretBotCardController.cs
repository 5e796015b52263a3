/*
 * This golem does nothing on play. At the start of its owner's turn, it can deal damage to one
 * selected target.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class TurretBotCardController : MechanicalGolemCardController
    {
        public TurretBotCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            //At the start of your turn, you may deal 3 projectile damage to a target.
            this.AddDealDamageAtStartOfTurnTrigger(this.TurnTaker, this.Card, (Card c) => true, TargetType.SelectTarget, 3, DamageType.Projectile, false, false, 1, 1, null, null);
        }
    }
}

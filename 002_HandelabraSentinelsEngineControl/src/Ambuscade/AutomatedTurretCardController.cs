/*
 * At each end of its owner's turn the turret itself, not the villain character, deals 2 projectile
 * damage to the hero target with the highest HP; playing the card does nothing else.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class AutomatedTurretCardController : CardController
    {
        public AutomatedTurretCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, (Card c) => c.IsHero, TargetType.HighestHP, 2, DamageType.Projectile);
        }
    }
}

/*
 * A mechanical golem that does nothing when played. Its effect is an end-of-turn trigger dealing
 * melee damage to one selected target, scaled by how many mechanical golems are in play. It keeps
 * the base class's ban on play during its owner's play phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.Unity;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class RaptorBotCardController : MechanicalGolemCardController
    {
        public RaptorBotCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria(c => c.IsMechanicalGolem, "mechanical golem"));
        }

        public override IEnumerator Play()
        {
            // this card intentionally has no "play" action
            yield break;
        }

        public override void AddTriggers()
        {
            // Any target may be chosen. The lambda replaces the base amount of 0, so with three
            // golems in play the target takes 4 damage.
            this.AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, (c) => true, TargetType.SelectTarget, 0, DamageType.Melee, false, false, 1, 1, null, (Card target) => GetNumberOfMechanicalGolemsInPlay() + 1);
        }

        private int GetNumberOfMechanicalGolemsInPlay()
        {
            // Counts only golems that are in play and not under another card.
            return GameController.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsMechanicalGolem).Count();
        }
    }
}

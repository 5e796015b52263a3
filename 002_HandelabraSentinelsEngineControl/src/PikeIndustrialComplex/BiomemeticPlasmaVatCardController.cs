/*
 * Card with no play effect; its effects come only from the triggers registered in AddTriggers,
 * which heal at the end of its owner's turn and lower every damage instance while it stays in
 * play.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.PikeIndustrialComplex
{
    public class BiomemeticPlasmaVatCardController : CardController
    {
        public BiomemeticPlasmaVatCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The heal criteria accept every card and the heal is not optional, so DecisionMaker
        /// cannot skip it; the reduction matches every DealDamageAction regardless of source or
        /// target.
        /// </summary>
        public override void AddTriggers()
        {
            // at the end of the turn, targets regain 1 HP
            base.AddEndOfTurnTrigger(base.TurnTaker, (PhaseChangeAction a) => GainHP(DecisionMaker, (Card c) => true, 1, optional: false), TriggerType.GainHP, null);

            // reduce all damage by 1
            base.AddReduceDamageTrigger((DealDamageAction dd) => true, 1);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
    }
}

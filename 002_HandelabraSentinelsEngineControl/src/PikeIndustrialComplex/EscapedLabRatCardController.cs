using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.PikeIndustrialComplex
{
    public class EscapedLabRatCardController : CardController
    {
        public EscapedLabRatCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        /// <summary>
        /// The predicate excludes environment cards, so the lowest-HP pick never falls on this card
        /// or another environment target.
        /// </summary>
        public override void AddTriggers()
        {
            // at the end of the turn, deal 1 melee damage to a non-environment target chosen by lowest HP
            base.AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, (Card c) => !c.IsEnvironment, TargetType.LowestHP, 1, DamageType.Melee, false, false, 1, 2);
        }
    }
}

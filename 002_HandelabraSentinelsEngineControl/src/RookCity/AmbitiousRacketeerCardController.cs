using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.RookCity
{
    public class AmbitiousRacketeerCardController : CardController
    {
        public AmbitiousRacketeerCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        /// <summary>
        /// Both triggers use this card's turn taker, so in each such turn the 2 HP heal at the
        /// start comes before the 2 projectile damage at the end.
        /// </summary>
        public override void AddTriggers()
        {
            // at the end of the environment turn - deal 2 projectile damage to a hero target
            base.AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, (Card c) => c.IsHero, TargetType.SelectTarget, 2, DamageType.Projectile, false, false, 1, H - 1);

            // at the start of the turn, heal self by 2 
            base.AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => this.GainHP(this.Card, 2), TriggerType.GainHP);
        }
    }
}

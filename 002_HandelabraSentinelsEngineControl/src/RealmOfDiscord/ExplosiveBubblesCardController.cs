/*
 * At the end of its owner's turn, this card deals 2 energy damage to the non-environment target
 * with the highest HP. Its own current HP is passed in as X.
 */
using System;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord
{
    public class ExplosiveBubblesCardController : CardController
    {
        public ExplosiveBubblesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // X is a delegate, so HitPoints is read when the damage resolves, not when the
            // triggers are added. Value throws if HitPoints is null.
            Func<int> X = () => Card.HitPoints.Value;

            base.AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.DealDamageToHighestHP(this.Card, 1, (Card c) => !c.IsEnvironment, (Card c) => 2, DamageType.Energy, false, false, null, X, null, null), TriggerType.DealDamage, null);

        }
    }
}

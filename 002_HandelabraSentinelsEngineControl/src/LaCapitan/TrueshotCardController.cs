/*
 * Deals H - 1 projectile damage to the highest-HP hero target at the end of its owner's turn. The
 * card also heals itself whenever a hero card is played.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
    public class TrueshotCardController : CardController
    {
        public TrueshotCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The amount is read from H when the trigger fires. If H is 4, the end-of-turn hit is
            // 3 damage.
            AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, (Card c) => c.IsHero, TargetType.HighestHP, H - 1, DamageType.Projectile);
            //When a hero card is played, this card gains H - 1 HP
            this.AddTrigger<PlayCardAction>((PlayCardAction p) => p.CardToPlay.IsHero, (PlayCardAction p) => GainHP(Card, H - 1), TriggerType.GainHP, TriggerTiming.After);
        }
    }
}

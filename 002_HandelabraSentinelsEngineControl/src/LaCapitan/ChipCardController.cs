/*
 * Adds two damage triggers keyed to its owner's turn. At both the end and the start of that turn,
 * this card deals 2 projectile damage to the hero target with the highest HP.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
    public class ChipCardController : CardController
    {
        public ChipCardController(Card card, TurnTakerController controller) : base(card, controller) { }

        public override void AddTriggers()
        {
            AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, (Card c) => c.IsHero, TargetType.HighestHP, 2, DamageType.Projectile);
            AddDealDamageAtStartOfTurnTrigger(TurnTaker, Card, (Card c) => c.IsHero, TargetType.HighestHP, 2, DamageType.Projectile);
        }

    }
}

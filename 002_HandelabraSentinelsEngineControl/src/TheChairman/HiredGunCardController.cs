/*
 * At the end of this card's turn taker's turn, deals 2 projectile damage from this card to every
 * hero target.
 */
namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
	using System.Linq;
	using Handelabra.Sentinels.Engine.Model;

	public class HiredGunCardController: CardController
    {
        public HiredGunCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, (Card c) => c.IsHero, TargetType.All, 2, DamageType.Projectile);
        }
    }
}

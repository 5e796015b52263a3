using Handelabra.Sentinels.Engine.Model;
using System.Linq;


namespace Handelabra.Sentinels.Engine.Controller.AkashBhuta
{
	public class LivingRockslideCardController : CardController
	{
		public LivingRockslideCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			// At the end of the villain turn, this card deals each non-villain target {H-2} {Projectile} damage.
			AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, (Card c) => !c.IsVillain, TargetType.All, H - 2, DamageType.Projectile, false, false, 1, 1);

			// When this card is destroyed, {AkashBhuta} deals himself 10 energy damage.
			AddWhenDestroyedTrigger((DestroyCardAction p) => DealDamage(CharacterCard, CharacterCard, 10, DamageType.Energy), TriggerType.DealDamage);
		}
	}
}

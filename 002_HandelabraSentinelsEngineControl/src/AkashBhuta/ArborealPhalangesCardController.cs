using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.AkashBhuta
{
	public class ArborealPhalangesCardController : CardController
	{
		public ArborealPhalangesCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			// At the end of the villain turn, this card deals the non-villain target with the highest HP H - 1 Melee damage.
			AddEndOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => DealDamageToHighestHP(Card, 1, (Card c) => !c.IsVillain, H - 1, DamageType.Melee, false, false, null, 1), TriggerType.DealDamage);

			// When this card is destroyed, {AkashBhuta} deals himself 12 energy damage.
			AddWhenDestroyedTrigger((DestroyCardAction p) => DealDamage(CharacterCard, CharacterCard, 12, DamageType.Energy), TriggerType.DealDamage);
		}
	}
}

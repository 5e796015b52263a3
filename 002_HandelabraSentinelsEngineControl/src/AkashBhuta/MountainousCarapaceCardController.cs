using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.AkashBhuta
{
	public class MountainousCarapaceCardController : CardController
	{
		public MountainousCarapaceCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			// Reduce damage to {AkashBhuta} by 1.
			AddReduceDamageTrigger((DealDamageAction d) => d.Target == CharacterCard, 1);

			// When this card is destroyed, {AkashBhuta} deals himself 11 energy damage.
			AddWhenDestroyedTrigger((DestroyCardAction p) => DealDamage(CharacterCard, CharacterCard, 11, DamageType.Energy), TriggerType.DealDamage);
		}
	}
}

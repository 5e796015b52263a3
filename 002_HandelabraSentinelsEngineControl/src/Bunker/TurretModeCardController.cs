using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
	public class TurretModeCardController : ModeCardController
	{
		//==============================================================
		// Bunker cannot play cards or draw cards
		// Increase damage dealt by Bunker by 1
		//==============================================================
		public TurretModeCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
			// Set in the constructor because the base class reads it when adding triggers and on
			// play.
			this.PhaseToIncrease = Phase.UsePower;
		}

		public override void AddTriggers()
		{
			base.AddTriggers();

			// Bunker cannot play cards
			this.CannotPlayCards(this.HeroTurnTakerController);

			// Bunker cannot draw cards
			this.CannotDrawCards(this.HeroTurnTakerController);

			// Increase damage dealt by Bunker by 1
			this.AddIncreaseDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource == this.CharacterCard, 1);
		}
	}
}

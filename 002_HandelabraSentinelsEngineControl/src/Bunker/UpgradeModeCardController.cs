using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
	public class UpgradeModeCardController : ModeCardController
	{
		//==============================================================
		// Cannot Use Powers
		// You may play an additional card during your play phase.
		//==============================================================
		public UpgradeModeCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
			// Must be set here, before the base AddTriggers and Play read it.
			this.PhaseToIncrease = Phase.PlayCard;
		}

		public override void AddTriggers()
		{
			base.AddTriggers();

			// The hero cannot use powers
			this.CannotUsePowers(this.HeroTurnTakerController);
		}
	}
}

/*
 * Registers one end-of-turn trigger for the owner that heals each card matching IsCitizen by 1 HP,
 * with DecisionMaker making any choice the heal needs.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class CitizenSpringCardController : CardController
	{
		public CitizenSpringCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			base.AddEndOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => GainHP(DecisionMaker, card => card.IsCitizen, 1, null, false, null, null), TriggerType.GainHP);
		}
	}
}

/*
 * Sets up an underboss that, at the start of its turn taker's turn, has cards identified as
 * "CrookedCop" regain 3 HP, then adds the base underboss triggers.
 */
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
	public class TheDeputyCardController : UnderbossCardController
	{
		public TheDeputyCardController(Card card, TurnTakerController turnTakerController)
		: base(card, turnTakerController)
		{
			CardIdentifierToSearchForAtEndOfTurn = "CrookedCop";
		}

		public override void AddTriggers()
		{
			AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => GainHP(DecisionMaker, (Card c) => c.Identifier == "CrookedCop", 3), TriggerType.GainHP);
			base.AddTriggers();
		}
	}
}

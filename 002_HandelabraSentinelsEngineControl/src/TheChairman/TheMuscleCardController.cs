/*
 * Sets up an underboss that, at the start of its turn, deals 2 melee damage to every hero target,
 * and sets "Enforcers" as the identifier searched for at end of turn.
 */
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
	public class TheMuscleCardController : UnderbossCardController
	{
		public TheMuscleCardController(Card card, TurnTakerController turnTakerController)
		: base(card, turnTakerController)
		{
			CardIdentifierToSearchForAtEndOfTurn = "Enforcers";
		}

		public override void AddTriggers()
		{
			AddDealDamageAtStartOfTurnTrigger(TurnTaker, Card, (Card c) => c.IsHero, TargetType.All, 2, DamageType.Melee, false, false, 1, 1, null, null);
			base.AddTriggers();
		}
	}
}

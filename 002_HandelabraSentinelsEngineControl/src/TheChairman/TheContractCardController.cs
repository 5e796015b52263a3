/*
 * Sets up an underboss that adds 1 to damage taken by hero targets and, at end of turn, deals 2
 * projectile damage to the highest-HP hero target, then adds the base underboss triggers.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
	public class TheContractCardController : UnderbossCardController
	{
		public TheContractCardController(Card card, TurnTakerController turnTakerController)
		: base(card, turnTakerController)
		{
			CardIdentifierToSearchForAtEndOfTurn = "HiredGun";
		}

		public override void AddTriggers()
		{
			AddIncreaseDamageTrigger((DealDamageAction dd) => dd.Target.IsHero, 1);
			AddDealDamageAtEndOfTurnTrigger(TurnTaker, Card, (Card c) => c.IsHero, TargetType.HighestHP, 2, DamageType.Projectile, false, false, 1, 1, null, null);
			base.AddTriggers();
		}
	}
}

/*
 * Villain sources that are also targets deal 1 more damage, and projection targets take 1 less.
 * The IsTarget test leaves villain sources that are not targets unboosted.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheDreamer
{
	public class DarkHeroCardController : CardController
	{
		public DarkHeroCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource.IsVillain && dd.DamageSource.IsTarget, 1);
			AddReduceDamageTrigger((DealDamageAction dd) => dd.Target.IsProjection, 1);
		}
    }
}

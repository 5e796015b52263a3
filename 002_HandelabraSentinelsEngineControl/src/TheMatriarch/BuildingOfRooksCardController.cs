/*
 * Holds four bird cards that each deal projectile damage to hero targets at the start of their
 * owner's turn. They differ only in which heroes are hit and how hard: highest HP for 2, all for
 * 1, and lowest HP for 2. Those three use the shared start-of-turn damage helper. The fourth
 * registers a plain start-of-turn trigger whose coroutine passes DealDamage a TargetInfo for the
 * single highest-HP hero.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheMatriarch
{
	public class BuildingOfRooksCardController : CardController
	{
		public BuildingOfRooksCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}
		public override void AddTriggers ()
		{
			AddDealDamageAtStartOfTurnTrigger(TurnTaker, Card, (Card card) => card.IsHero, TargetType.HighestHP, 2, DamageType.Projectile, false);
		}
	}
	public class MurderOfCrowsCardController : CardController
	{
		public MurderOfCrowsCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}
		public override void AddTriggers ()
		{
			// This uses a custom coroutine rather than the helper, because the TargetInfo argument
			// below cannot be expressed through it.
			AddStartOfTurnTrigger (TurnTaker, DamageExceptHighest, TriggerType.DealDamage);
		}
		private IEnumerator DamageExceptHighest(PhaseChangeAction phase)
		{
			// The TargetInfo selects one target, with both counts set to 1, as the highest-HP
			// hero.
			IEnumerator coroutine = DealDamage (Card, (Card card) => card.IsHero, 1, DamageType.Projectile, false, false, null, null, null, false, new TargetInfo(HighestLowestHP.HighestHP, 1, 1, (Card card) => card.IsHero));
			if (UseUnityCoroutines) {
				yield return GameController.StartCoroutine (coroutine);
			} else {
				GameController.ExhaustCoroutine (coroutine);
				yield return null;
			}
		}
	}
	public class ClatteringOfJackdawsCardController : CardController
	{
		public ClatteringOfJackdawsCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}
		public override void AddTriggers ()
		{
			AddDealDamageAtStartOfTurnTrigger(TurnTaker, Card, (Card card) => card.IsHero, TargetType.All, 1, DamageType.Projectile, false);
		}
	}
	public class KettleOfVulturesCardController : CardController
	{
		public KettleOfVulturesCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}
		public override void AddTriggers ()
		{
			AddDealDamageAtStartOfTurnTrigger(TurnTaker, Card, (Card card) => card.IsHero, TargetType.LowestHP, 2, DamageType.Projectile, false);
		}
	}
}

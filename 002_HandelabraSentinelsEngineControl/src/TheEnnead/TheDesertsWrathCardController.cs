using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class TheDesertsWrathCardController : CardController
	{
		public TheDesertsWrathCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			// Destroy any number of environment cards.
			List<Card> storedResults = new List<Card>();
			IEnumerator coroutine = base.DestroyCards(base.DecisionMaker, (Card c) => c.IsEnvironment, false, storedResults);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine);
			}
			else
			{
				base.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			// Deal the villain target with the lowest HP X projectile damage, where X is equal to the number of environment cards destroyed this way.
			IEnumerator coroutine2 = this.DealDamage(
				null,
				(Card c) => c.IsHero,
				(Card c) => storedResults.Count(),
				DamageType.Projectile,
				false,
				false,
				null,
				null,
				null,
				false,
				null,
				new TargetInfo(HighestLowestHP.LowestHP, 1, 1, (Card c) => c.IsVillain));
			if (this.UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(coroutine2);
			}
			else
			{
				this.GameController.ExhaustCoroutine(coroutine2);
				yield return null;
			}

			yield break;
		}
	}
}

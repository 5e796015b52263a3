/*
 * Makes the villain target with the lowest HP deal every hero target three separate 1-point hits:
 * lightning, fire and cold. Finding the source and dealing the damage are two coroutines run in
 * order. The first fills a list that the second step reads to get its source.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class ElementalStormCardController : CardController
	{
		public ElementalStormCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		public override IEnumerator Play()
		{
			//The lowest HP villain target deals each hero target 1 lightning, 1 fire and 1 cold damage.
			List<Card> storedResults = new List<Card>();
			// Writes its pick into storedResults. That list is read only after this coroutine has
			// been run to its end below.
			IEnumerator coroutine = FindTargetsWithLowestHitPoints(1, 1, (Card c) => c.IsVillain, storedResults);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			// If no villain target is found, the list stays empty, FirstOrDefault gives null, and
			// the damage step is skipped.
			Card damageSource = storedResults.FirstOrDefault();
			if (damageSource != null)
			{
				List<DealDamageAction> damageInfo = new List<DealDamageAction>();
				// There is one action per damage type, so each hero target takes three 1-point
				// instances rather than one 3-point hit.
				damageInfo.Add(new DealDamageAction(GetCardSource(), damageSource, null, 1, DamageType.Lightning));
				damageInfo.Add(new DealDamageAction(GetCardSource(), damageSource, null, 1, DamageType.Fire));
				damageInfo.Add(new DealDamageAction(GetCardSource(), damageSource, null, 1, DamageType.Cold));
				coroutine = DealMultipleInstancesOfDamage(damageInfo, (Card c) => c.IsHero);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(coroutine);
				}
				else
				{
					GameController.ExhaustCoroutine(coroutine);
					yield return null;
				}
			}
			yield break;
		}
	}
}

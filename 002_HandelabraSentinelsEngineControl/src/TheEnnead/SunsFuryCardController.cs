/*
 * Deals H - 2 fire damage to one card, picked through TargetInfo as the villain card with the
 * highest HP. The step runs through StartCoroutine or ExhaustCoroutine, depending on
 * UseUnityCoroutines.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class SunsFuryCardController : CardController
	{
		public SunsFuryCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		/// <summary>
		/// H - 2 is read when Play runs. With H of 5, the chosen target takes 3 fire damage.
		/// </summary>
		public override IEnumerator Play()
		{
			// Deal the villain target with the highest HP {H - 2} fire damage.
			IEnumerator coroutine = this.DealDamage(
				null,
                (Card c) => c.IsHero,
                H - 2,
				DamageType.Fire,
				false,
				false,
				null,
				null,
				null,
				false,
				null,
				new TargetInfo(HighestLowestHP.HighestHP, 1, 1, (Card c) => c.IsVillain));
			if (this.UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(coroutine);
			}
			else
			{
				this.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			yield break;
		}
	}
}

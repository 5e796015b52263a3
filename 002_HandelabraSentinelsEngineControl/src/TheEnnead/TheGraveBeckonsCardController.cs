/*
 * Has DecisionMaker choose and destroy one card that is not a villain and has at most 3 HP. The
 * step runs through StartCoroutine or ExhaustCoroutine, depending on UseUnityCoroutines.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class TheGraveBeckonsCardController : CardController
	{
		public TheGraveBeckonsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		/// <summary>
		/// The HitPoints.HasValue check rules out cards with no HP. A card with exactly 3 HP
		/// qualifies, and one with 4 does not.
		/// </summary>
		public override IEnumerator Play()
		{
			// Destroy a non-villain target with 3 or less HP.
			IEnumerator coroutine = this.GameController.SelectAndDestroyCard(this.DecisionMaker, new LinqCardCriteria((Card c) => !c.IsVillain && c.HitPoints.HasValue && c.HitPoints.Value <= 3, "non-villain target with 3 or less HP"), false, cardSource: this.GetCardSource());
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

/*
 * Lets the decision maker destroy components, then has the character card pick one target and deal
 * it energy damage equal to twice the number actually destroyed. The destroy results are gathered
 * in a list that the damage step reads, so the destruction must finish before the amount is
 * computed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
	public class SelfSabotageCardController : CardController
	{
		public SelfSabotageCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
            base.SpecialStringMaker.ShowNumberOfCardsAtLocation(base.HeroTurnTaker.Hand, new LinqCardCriteria((Card c) => c.IsComponent, "component", true, false), null);
		}
		public override IEnumerator Play()
		{
			List<DestroyCardAction> storedResults = new List<DestroyCardAction>();
			IEnumerator coroutine = base.SelectAndDestroyCards(base.DecisionMaker, new LinqCardCriteria((Card c) => c.IsComponent, "component", true, false), null, false, new int?(0), null, storedResults);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine);
			}
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }
			// Counts only entries whose card was truly destroyed, so prevented destructions add
			// nothing.
			int numberDiscarded = storedResults.Where((DestroyCardAction d) => d.CardToDestroy != null && d.WasCardDestroyed).Count<DestroyCardAction>();
            // For example, 3 components destroyed gives X = 6; none destroyed gives 0.
            int X = numberDiscarded * 2;
			coroutine = base.SelectTargetAndDealDamage(base.CharacterCard, X, DamageType.Energy, false, false, null, null, null, false, false, null, null, false, null);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine);
				yield break;
			}
			base.GameController.ExhaustCoroutine(coroutine);
			yield break;
		}
	}
}

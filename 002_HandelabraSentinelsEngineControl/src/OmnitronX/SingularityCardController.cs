/*
 * Lets the decision maker destroy equipment, then has the character card deal lightning damage to
 * every non-hero target, one point per equipment card actually destroyed. Destruction results land
 * in storedResults, which the damage amount function reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
	public class SingularityCardController : CardController
	{
		public SingularityCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
			base.SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((Card c) => c.IsEquipment, "equipment", true, false), null, null);
		}
		public override IEnumerator Play()
		{
			List<DestroyCardAction> storedResults = new List<DestroyCardAction>();
			// storedResults is filled as each destruction resolves, so it is complete once this
			// coroutine has run.
			IEnumerator coroutine = base.SelectAndDestroyCards(base.DecisionMaker, new LinqCardCriteria((Card c) => c.IsEquipment, "equipment", true, false), null, false, new int?(0), null, storedResults);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(coroutine);
			}
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }
			// The amount is a function of the target but ignores it: with 2 equipment destroyed,
			// each non-hero target takes 2 lightning.
			coroutine = base.DealDamage(this.CharacterCard, (Card c) => !c.IsHero, (Card c) => new int?(storedResults.Where((DestroyCardAction d) => d.CardToDestroy != null && d.WasCardDestroyed).Count<DestroyCardAction>()), DamageType.Lightning, false, false, null, null, null, false, null, null);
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

/*
 * Destroys ongoing cards in two steps and then deals that many cold damage to each non-hero
 * target. The destroy actions are collected in storedResults, and that list must be filled before
 * X is counted from it.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
	public class FueledFreezeCardController : CardController
	{
		public FueledFreezeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}
		
		public override IEnumerator Play()
		{
            List<DestroyCardAction> storedResults = new List<DestroyCardAction>();
            // The hero's controller picks ongoing cards, with 3 passed as the count; every
            // resulting destroy action is written into storedResults.
            IEnumerator destroyE = SelectAndDestroyCards(HeroTurnTakerController, new LinqCardCriteria((c) => c.IsOngoing, "ongoing", true, false), 3, false, 0, null, storedResults);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(destroyE);
            }
            else
            {
                GameController.ExhaustCoroutine(destroyE);

                yield return null;
            }

            // Counts only the cards actually destroyed. For example, 2 destroyed gives 2 cold to
            // each non-hero target; 0 destroyed gives 0.
            int X = GetNumberOfCardsDestroyed(storedResults);

            IEnumerator dealDamageE = DealDamage(CharacterCard, (card) => !card.IsHero, X, DamageType.Cold, false, false);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                GameController.ExhaustCoroutine(dealDamageE);

                yield return null;
            }
		}
	}
}

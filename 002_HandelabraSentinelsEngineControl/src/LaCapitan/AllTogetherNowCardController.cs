/*
 * When played, the villain character card deals lightning damage to the hero target with the
 * highest HP, and then a card with a fixed identifier is played from this turn taker's trash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;


namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
	public class AllTogetherNowCardController : CardController
	{
		public AllTogetherNowCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) { }

        public override IEnumerator Play()
        {
            // The amount is the number of crew cards that are in play and not under another card,
            // plus one. With two crew out, the hero takes 3, and with none it takes 1. The card
            // passed in does not change the count.
            Func<Card, int?> X = (Card card) => GameController.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsCrew, true).Count() + 1;

            IEnumerator coroutine = DealDamageToHighestHP(CharacterCard, 1, (Card c) => c.IsHero, (Func<Card, int?>)X, DamageType.Lightning, optional: false);
            // This step is only driven after the damage step has finished, because both are run in
            // order below.
            IEnumerator coroutine2 = PlayCardFromLocation(base.TurnTaker.Trash, "LaParadojaMagnifica");

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                base.GameController.ExhaustCoroutine(coroutine2);
            }
            yield break;
        }
	}
}

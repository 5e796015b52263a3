/*
 * Resolves a card that has the villain character card deal 2 toxic damage to each hero target. It
 * then plays Infection cards from the villain deck, one for each distinct hero target that took
 * damage. storedResults carries the damage actions from the first step to the second, so the
 * damage must fully resolve before the count is taken.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.Engine.Controller.PlagueRat
{
	public class RavageCardController : CardController
	{
		public RavageCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
		{
		}

        public override IEnumerator Play()
        {
            List<DealDamageAction> storedResults = new List<DealDamageAction>();
            // DealDamage adds the resolved damage actions to storedResults.
            IEnumerator coroutine = DealDamage(CharacterCard, (Card c) => c.IsHero, 2, DamageType.Toxic, storedResults: storedResults);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // Only actions that actually dealt damage to a hero count, and Distinct keeps a target
            // hit twice from counting twice. For example, three heroes targeted with one hit fully
            // prevented gives 2.
            int dealtDamageCount = storedResults.Where((DealDamageAction d) => d.DidDealDamage && d.Target.IsHero).Select((DealDamageAction dd) => dd.Target).Distinct().Count();
            coroutine = PlayCardsFromLocation(base.TurnTaker.Deck, "Infection", dealtDamageCount);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}

/*
 * When played, the character card deals 1 fire damage to each target that is not a hero. The
 * character card then gains HP equal to the number of different targets that actually took damage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
	public class GetOutOfTheWayCardController : CardController
	{
		public GetOutOfTheWayCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override IEnumerator Play()
        {
            List<DealDamageAction> storedResults = new List<DealDamageAction>();
            IEnumerator coroutine = DealDamage(CharacterCard, (Card c) => !c.IsHero, 1, DamageType.Fire, false, false, storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // Only actions where damage was actually dealt are counted, and Distinct counts each
            // target once. For example, three actions on three targets with one prevented give 2
            // HP.
            int numTargetsDealtDamage = storedResults.Where(dd => dd.DidDealDamage).Select(dd => dd.Target).Distinct().Count();
            coroutine = GainHP(CharacterCard, numTargetsDealtDamage);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}

/*
 * Destroys environment cards, then reveals Spite's deck for drug cards, seeking one more drug than
 * the number of environment cards destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public class LabRaidCardController : CardController
    {
        public LabRaidCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            List<Card> storedResults = new List<Card>();
            // storedResults fills with the cards that were destroyed; it stays empty if there were
            // none.
            IEnumerator coroutine = base.DestroyCards(base.DecisionMaker, (Card c) => c.IsEnvironment, false, storedResults);
            if(base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // Worked example: destroying 2 environment cards gives count 3, and destroying none
            // still gives 1.
            int count = storedResults.Count() + 1;
            // Only cards whose IsDrug is true match; the count from above is the number sought.
            coroutine = base.RevealCards_PlayCard_ReturnNonMatchingCards(base.TurnTaker.Deck, (Card c) => c.IsDrug, count, "drug cards", true, true);
            if(base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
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

/*
 * When played, reveals cards from the villain deck, puts the diversion cards among them into play
 * and discards the rest. It then shuffles the trash back into the deck and plays the top card of
 * the deck. An empty deck replaces the reveal and shuffle with a low-priority message. Each step
 * is a coroutine that runs to completion before the next one starts, so the shuffle sees the cards
 * discarded by the reveal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
    public class DiversionaryTacticsCardController : CardController
    {
        public DiversionaryTacticsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // The deck is counted before anything is revealed, so an empty deck skips both the
            // reveal and the shuffle.
            int deckNum = TurnTaker.Deck.Cards.Count();
            if (deckNum > 0)
            {
                // H is passed along with the deck and a criterion that matches cards with
                // IsDiversion set.
                IEnumerator coroutine = this.RevealCards_PutSomeIntoPlay_DiscardRemaining(TurnTaker.Deck, H, new LinqCardCriteria((Card c) => c.IsDiversion, "diversion", true, false), true, null, null, null, false, null);
                if (this.UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(coroutine);
				}
				else
				{
					this.GameController.ExhaustCoroutine(coroutine, true);
					yield return null;
				}
                coroutine = ShuffleTrashIntoDeck(TurnTaker);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(coroutine, true);
                    yield return null;
                }
            }
            else
            {
                IEnumerator messageCoroutine = SendMessage("There are no cards in the villain deck to reveal.", Priority.Low, null, false);
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(messageCoroutine);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(messageCoroutine, true);
                    yield return null;
                }
            }
            // This runs after either branch, so the top card is played even when the empty-deck
            // message was sent.
            IEnumerator e = this.PlayTopCardOfDeck(this.TurnTakerController, false, 1, false, null, null, null, false, null);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(e);
            }
            else
            {
                this.GameController.ExhaustCoroutine(e, true);
                yield return null;
            }
            yield break;
        }
    }
}

/*
 * Destroys every environment card, then plays the top card of this card's turn taker deck once for
 * each card destroyed. A message and a debug log report the count, or report that there was
 * nothing to destroy. The destroyed cards are collected in a list, and the size of that list
 * drives the play loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.Omnitron
{
    public class TerraformingCardController : CardController
    {
        public TerraformingCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            List<Card> destroyedCards = new List<Card>();
            // Every card whose IsEnvironment is true is targeted, and the cards actually destroyed
            // are added to destroyedCards.
            IEnumerator destroyE = DestroyCards(DecisionMaker, (card) => card.IsEnvironment, false, destroyedCards);

            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(destroyE);
            }
            else
            {
                GameController.ExhaustCoroutine(destroyE);

                yield return null;
            }

            // The count is taken after the destroy step finishes. A destroy that fails does not
            // add to the count.
            int cardsToPlay = destroyedCards.Count();
            if (cardsToPlay > 0)
            {
                // Picks singular or plural wording: 1 gives "card", and 2 gives "cards" with the
                // text "tries to play 2 cards".
                string cardText = cardsToPlay == 1 ? "card" : "cards";
                IEnumerator message = GameController.SendMessageAction("Destroyed " + cardsToPlay + " environment " + cardText + ". Omnitron tries to play " + cardsToPlay + " " + cardText + "!", Priority.High, GetCardSource());

                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);

                    yield return null;
                }

                Log.Debug("Destroyed " + cardsToPlay + " environment " + cardText + ". Omnitron tries to play " + cardsToPlay + " " + cardText + "!");
            }
            else
            {
                IEnumerator message = GameController.SendMessageAction("There are no environment cards to destroy.", Priority.Medium, GetCardSource());

                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(message);
                }
                else
                {
                    GameController.ExhaustCoroutine(message);

                    yield return null;
                }

                Log.Debug("There are no environment cards to destroy.");
            }

            // The loop runs cardsToPlay times, so 0 destroyed means no play. Each play finishes
            // before the next one starts.
            for (int i = 0; i < cardsToPlay; i++)
            {
                IEnumerator playE = PlayTopCardOfDeck(TurnTakerController, false);

                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(playE);
                }
                else
                {
                    GameController.ExhaustCoroutine(playE);
                    
                    yield return null;
                }
            }
        }
    }
}

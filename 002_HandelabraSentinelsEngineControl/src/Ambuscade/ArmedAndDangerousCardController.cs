/*
 * On play, reveals the villain deck looking for a device card to put into play, then plays the top
 * card of the villain deck. The two steps run strictly in order, and each finishes before the next
 * starts.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class ArmedAndDangerousCardController : CardController
    {
        public ArmedAndDangerousCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Searches for 1 card matching IsDevice. Revealed cards that don't match go back, so
            // the top-card play below draws from the deck as this search left it.
            IEnumerator coroutine = RevealCards_PlayCard_ReturnNonMatchingCards(TurnTaker.Deck, (Card c) => c.IsDevice, 1, "device cards", true, true, false);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            coroutine = PlayTheTopCardOfTheVillainDeckResponse();
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}

/*
 * Abstract base for cards that, when played, reveal the top three cards of one turn taker's deck,
 * put one back on top and two on the bottom. This card's hero turn taker controller is passed
 * along with the deck's owner. Play reads TurnTakerControllerDeckToReveal, so a subclass must
 * assign it before the card is played.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.TheVisionary
{
    public abstract class DeckRevealerCardController : CardController
    {
        public DeckRevealerCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        //The TurnTaker which has their deck revealed by this card.
        protected TurnTakerController TurnTakerControllerDeckToReveal { get; set; }

        public override IEnumerator Play()
        {
            // The hero turn taker controller and the deck's controller are passed separately, so
            // the deck being revealed can belong to a different turn taker.
            IEnumerator coroutine = this.RevealThreeCardsFromTopOfDeck_PutOneOnTopAndTwoOnBottom(this.HeroTurnTakerController, TurnTakerControllerDeckToReveal);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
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

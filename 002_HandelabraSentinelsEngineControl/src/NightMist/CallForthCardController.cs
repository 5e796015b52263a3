/*
 * Resolves a one-shot card: the hero discards one card, and that card's MagicNumber sets how many
 * relics to seek in the hero's deck. The constructor shows how many relics remain in the deck, so
 * the player can judge the payoff before choosing a discard.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Handelabra.Sentinels.Engine.Controller.NightMist
{
    public class CallForthCardController : CardController
    {
        public CallForthCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            base.SpecialStringMaker.ShowNumberOfCardsAtLocation(base.TurnTaker.Deck, new LinqCardCriteria((Card c) => c.IsRelic, "relic", true, false), null);
        }

        public override IEnumerator Play()
        {
            List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
            IEnumerator coroutine = SelectAndDiscardCard(this.HeroTurnTakerController, false, null, storedResults);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // Nothing further happens if no card was discarded, or if the discarded card carries
            // no MagicNumber.
            if (DidDiscardCards(storedResults, 1))
            {
                if (storedResults.First().SelectedCard.MagicNumber.HasValue)
                {
                    // A discarded card with MagicNumber 3 asks for three relics from the deck.
                    // Only the matching cards are displayed, and the non-matching ones are
                    // returned.
                    int numCards = storedResults.First().SelectedCard.MagicNumber.Value;
                    coroutine = RevealCards_MoveMatching_ReturnNonMatchingCards(this.TurnTaker.Deck, false, false, true, (Card c) => c.IsRelic, numCards, "relics", true, false, RevealedCardDisplay.ShowMatchingCards);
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
    }
}

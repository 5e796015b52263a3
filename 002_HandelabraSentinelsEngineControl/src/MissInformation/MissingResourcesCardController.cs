/*
 * When the card is played, a chosen active hero reveals the top card of their deck, every player
 * is then asked to discard cards that match that card's keywords, and finally the revealed card
 * itself is discarded. Each step is a coroutine from the base controller. Under Unity it is handed
 * to the game controller's scheduler; otherwise it is exhausted synchronously and followed by a
 * single yield. Either way each step finishes before the next begins, and results pass between
 * steps through the stored-result lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
    public class MissingResourcesCardController : CardController
    {
        public MissingResourcesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // When this card enters play, a hero reveals the top card of their deck.
            // Each player discards cards sharing its keywords, then the revealed card is discarded.

            // Reveal Card
            List<SelectTurnTakerDecision> storedResultsHero = new List<SelectTurnTakerDecision>();
            // Only hero turn takers that are neither incapacitated nor out of the game can be
            // picked, and the decision lands in storedResultsHero.
            IEnumerator coroutine = this.SelectTurnTaker(base.DecisionMaker, SelectionType.RevealCardsFromDeck, storedResultsHero, false, false, (TurnTaker tt) => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame);
            // Hero
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // If no hero could be selected, the card does nothing more.
            if (this.DidSelectTurnTaker(storedResultsHero))
            {
                TurnTaker hero = storedResultsHero.First().SelectedTurnTaker;
                List<Card> storedResultsRevealedCard = new List<Card>();
                // Reveals exactly one card from the chosen hero's deck into
                // storedResultsRevealedCard and shows it as a message.
                coroutine = this.RevealCards(hero.Deck, 1, storedResultsRevealedCard, false, RevealedCardDisplay.Message);
                if (UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
                // Hero discard
                Card card = storedResultsRevealedCard.FirstOrDefault();
                // An empty list, for example when nothing could be revealed, skips both discards.
                if (card != null)
                {
                    var keywords = card.Definition.Keywords;
                    // Lazily generate the description
                    Func<string> description = () =>
                    {
                        // One keyword gives the singular "keyword", and any other count, including
                        // zero, uses the plural.
                        var cardOrKeywordTerm = keywords.Count() == 1 ? "keyword" : "keywords";
                        return $"with {cardOrKeywordTerm} {keywords.ToCommaList(useWordAnd: true)}";
                    };

                    coroutine = this.EachPlayerDiscardsSpecificCards(base.DecisionMaker, new LinqCardCriteria(c => c.DoKeywordsContain(keywords), description, false, true), true);
                    if (UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                    // The original hero selection is passed along as an associated decision for
                    // the final discard.
                    List<IDecision> decisions = new List<IDecision> { storedResultsHero.First() };
                    coroutine = this.DiscardCard(DecisionMaker, card, decisions, TurnTaker);
                    if (UseUnityCoroutines)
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
            yield break;
        }
    }
}

/*
 * Hero character card controller with one power and three incapacitated abilities, each written as
 * a coroutine. Every step builds an IEnumerator, then either yields it through
 * GameController.StartCoroutine when UseUnityCoroutines is set or runs it to the end with
 * ExhaustCoroutine and yields null, so the same steps run in either mode. Player choices come back
 * through decision lists that the select helpers fill. Those lists are read only after the step
 * that fills them has finished. The power picks a turn taker, reveals the top of its deck, and
 * plays or discards the cards depending on whether two revealed cards share a keyword.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.Tachyon
{
    public class TheSuperScientificTachyonCharacterCardController : HeroCharacterCardController
    {
        public TheSuperScientificTachyonCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Indexes 0 to 2 each run one ability. Any other index reaches only the final yield and
        /// does nothing.
        /// </summary>
        public override IEnumerator UseIncapacitatedAbility(int index)
        {
            switch (index)
            {
                case 0:
                    {
                        // Lets the player destroy an ongoing card.
                        IEnumerator destroy = SelectAndDestroyCard(HeroTurnTakerController, new LinqCardCriteria((Card c) => c.IsOngoing, "ongoing", true), false);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(destroy);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(destroy);
                            yield return null;
                        }
                        break;
                    }
                case 1:
                    {
                        // Lets the player choose a hero to play a card.
                        IEnumerator playCardE = SelectHeroToPlayCard(HeroTurnTakerController, false, true);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(playCardE);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(playCardE);
                            yield return null;
                        }
                        break;
                    }
                case 2:
                    {
                        // Filled by SelectTurnTaker and read only after that coroutine has
                        // finished.
                        List<SelectTurnTakerDecision> resultTurnTakers = new List<SelectTurnTakerDecision>();
                        IEnumerator selectTurnTaker = SelectTurnTaker(HeroTurnTakerController, SelectionType.RevealCards, resultTurnTakers);
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(selectTurnTaker);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(selectTurnTaker);
                            yield return null;
                        }
                        // Null when no decision completed with a turn taker selected, in which
                        // case the ability ends without touching any deck.
                        TurnTaker turnTaker = resultTurnTakers.Where(d => d.Completed && d.SelectedTurnTaker != null).Select(d => d.SelectedTurnTaker).FirstOrDefault();
                        if (turnTaker != null)
                        {
                            Card bottomCard = turnTaker.Deck.BottomCard;

                            IEnumerator message;
                            // Deck size picks the outcome. With more than one card, the bottom
                            // card is moved onto the deck and the message calls it bottom to top.
                            // With exactly one card, only a message is sent, since the bottom and
                            // top are the same card. With an empty deck, a message says so and
                            // bottomCard is not used.
                            if (turnTaker.Deck.Cards.Count() > 1)
                            {
                                IEnumerator move = MoveCard(bottomCard, turnTaker.Deck);
                                // The message coroutine is only built here. It runs after the
                                // move, in the shared step below.
                                message = SendMessage(TurnTaker.Name + " moves " + bottomCard.Title + " from the bottom to the top of " + turnTaker.Deck.GetFriendlyName() + ".", Priority.Medium, new Card[]
                                    {
                                        bottomCard
                                    });
                                if (UseUnityCoroutines)
                                {
                                    yield return GameController.StartCoroutine(move);
                                }
                                else
                                {
                                    GameController.ExhaustCoroutine(move);
                                    yield return null;
                                }
                            }
                            else if (turnTaker.Deck.Cards.Count() == 1) 
                            {
                                message = SendMessage(bottomCard.Title + " is the only card in " + turnTaker.Deck.GetFriendlyName() + ".", Priority.Medium, new Card[]
                                    {
                                        bottomCard
                                    });
                            }
                            else
                            {
                                message = SendMessage(turnTaker.Deck.GetFriendlyName() + " is empty.", Priority.Medium);
                            }
                            // Runs whichever message was chosen, always after any move.
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(message);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(message);
                                yield return null;
                            }
                        }
                        break;
                    }
            }
            yield return null;
        }

        /// <summary>
        /// Picks a turn taker. A one-card deck is announced and its card discarded. Otherwise the
        /// top two cards are revealed; both are played if they share a keyword, and both are
        /// discarded if they do not. Leftover revealed cards are cleaned up at the end.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            List<SelectTurnTakerDecision> resultTurnTakers = new List<SelectTurnTakerDecision>();
            IEnumerator selectTurnTaker = SelectTurnTaker(HeroTurnTakerController, SelectionType.RevealCardsFromDeck, resultTurnTakers);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(selectTurnTaker);
            }
            else
            {
                GameController.ExhaustCoroutine(selectTurnTaker);
                yield return null;
            }
            // Null when no turn taker was selected. Then nothing else happens, cleanup included.
            TurnTaker turnTaker = resultTurnTakers.Where(d => d.Completed && d.SelectedTurnTaker != null).Select(d => d.SelectedTurnTaker).FirstOrDefault();
            if (turnTaker != null)
            {
                // A single card cannot be compared with another, so it is announced and sent to
                // that deck's trash.
                if (turnTaker.Deck.Cards.Count() == 1)
                {
                    // With one card in the deck, the top card is that only card.
                    CardController revealedCard = GameController.FindCardController(turnTaker.Deck.TopCard);
                    IEnumerator e = GameController.SendMessageAction(revealedCard.Card.Title + " was the only card in " + turnTaker.Name + "'s deck. It must be discarded.", Priority.High, GetCardSource(), new Card[]
                        {
                            revealedCard.Card
                        });
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(e);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(e);
                        yield return null;
                    }
                    // The discard is credited to this card's own turn taker, not the deck's owner.
                    e = MoveCard(revealedCard.Card, turnTaker.Trash, responsibleTurnTaker: TurnTaker);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(e);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(e);
                        yield return null;
                    }
                }
                else
                {
                    // Reached by any deck without exactly one card, including an empty deck. There
                    // fewer than two cards come back, so the count check below fails and only
                    // cleanup runs.
                    List<Card> revealedCards = new List<Card>();
                    // Revealed cards stay in turnTaker.Revealed until the cleanup at the end moves
                    // any leftovers back to the deck.
                    IEnumerator reveal = RevealCards(turnTaker.Deck, 2, revealedCards, true, RevealedCardDisplay.None);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(reveal);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(reveal);
                        yield return null;
                    }
                    if (revealedCards.Count == 2)
                    {
                        Card firstCard = revealedCards.First();
                        Card secondCard = revealedCards.Last();
                        // Any shared keyword is enough. For example, keyword sets {A, B} and {B}
                        // intersect in one keyword, so both cards are played. {A} and {C} do not
                        // intersect, so both are discarded.
                        if (firstCard.Definition.Keywords.Intersect(secondCard.Definition.Keywords).Count() > 0)
                        {
                            // The criteria match only the two revealed cards, so both are played
                            // by this hero's player.
                            IEnumerator e = PlayCards(HeroTurnTakerController, (Card c) => revealedCards.Contains(c), false, true, responsibleTurnTaker: TurnTaker);
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(e);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(e);
                                yield return null;
                            }
                        }
                        else
                        {
                            List<SelectCardDecision> selectedCards = new List<SelectCardDecision>();
                            // The player only chooses which card goes first. Both cards are
                            // discarded either way.
                            IEnumerator selectCard = SelectCard(HeroTurnTakerController, SelectionType.DiscardCard, revealedCards, selectedCards, false, true);
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(selectCard);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(selectCard);
                                yield return null;
                            }
                            // Null if the choice was not completed. Then neither card is discarded
                            // here, and cleanup returns both to the deck.
                            Card firstToDiscard = selectedCards.Where(d => d.Completed && d.SelectedCard != null).Select(d => d.SelectedCard).FirstOrDefault();
                            if (firstToDiscard != null)
                            {
                                IEnumerator move1 = MoveCard(firstToDiscard, turnTaker.Trash, responsibleTurnTaker: TurnTaker);
                                // With exactly two revealed cards, this finds the one the player
                                // did not pick.
                                Card secondToDiscard = revealedCards.First((Card c) => c != firstToDiscard);
                                IEnumerator move2 = MoveCard(secondToDiscard, turnTaker.Trash, responsibleTurnTaker: TurnTaker);
                                // Both modes run the chosen card's move first and the other card's
                                // move second, so the trash order follows the player's choice.
                                if (UseUnityCoroutines)
                                {
                                    yield return GameController.StartCoroutine(move1);
                                    yield return GameController.StartCoroutine(move2);
                                }
                                else
                                {
                                    GameController.ExhaustCoroutine(move1);
                                    GameController.ExhaustCoroutine(move2);
                                    yield return null;
                                }
                            }
                        }
                    }
                }
                // Moves anything still revealed back to the chosen deck. That covers both cards
                // when the discard choice was skipped, and nothing after a successful play or
                // discard.
                IEnumerator cleanup = CleanupRevealedCards(turnTaker.Revealed, turnTaker.Deck, true, true);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(cleanup);
                }
                else
                {
                    GameController.ExhaustCoroutine(cleanup);
                    yield return null;
                }
            }
            // Final yield reached on every path, including when no turn taker was chosen.
            yield return null;
        }
    }
}

/*
 * Runs a hero power that reveals up to three cards from the top of the hero's deck, lets the
 * player take one into hand, and returns the rest to the deck. The revealed cards live in the
 * local revealedCards list, which RevealCards fills and which shrinks as each card is moved, so
 * each later branch reads how many are left. When more than one card is left, the player picks one
 * for the top and the next card goes to the bottom; a single leftover is moved back to the deck
 * directly. Each step is run through StartCoroutine or ExhaustCoroutine so it completes before the
 * next one reads its results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.TheVisionary
{
    public class ForesightCardController : CardController
    {
        public ForesightCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override IEnumerator UsePower(int index = 0)
        {
            // Stays false for a full reveal, so the player must take a card; it becomes true only
            // when the deck yielded two or fewer.
            bool optional = false;
            //Reveal the top 3
            //Search for a card
            //Return rest to deck
            List<Card> revealedCards = new List<Card>();
            IEnumerator revealE = RevealCards(TurnTaker.Deck, 3, revealedCards, false, RevealedCardDisplay.None);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(revealE);
            }
            else
            {
                GameController.ExhaustCoroutine(revealE);
                yield return null;
            }
            // An empty deck reveals nothing, so the whole power does nothing past the reveal.
            if (revealedCards.Count() > 0)
            {
                // Example: a deck of 2 cards reveals 2, so the player is told the deck is short
                // and may decline to take either.
                if (revealedCards.Count() <= 2)
                {
                    int numRevealedCards = revealedCards.Count();
                    IEnumerator messageE = SendMessage("There " + numRevealedCards.ToString_IsOrAre() + " only " + numRevealedCards + " " + numRevealedCards.ToString_CardOrCards() + " in " + TurnTaker.Name + "'s deck.", Priority.High, null, false);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(messageE);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(messageE);
                        yield return null;
                    }
                    optional = true;
                }
                List<SelectCardDecision> selectCardDecision = new List<SelectCardDecision>();
                IEnumerator selectCard = SelectCard(HeroTurnTakerController, SelectionType.MoveCardToHand, revealedCards, selectCardDecision, optional);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(selectCard);
                }
                else
                {
                    GameController.ExhaustCoroutine(selectCard);
                    yield return null;
                }
                // Null when the optional selection was declined or nothing was chosen, in which
                // case every revealed card stays in the list for the later steps.
                Card moveCardToHand = (from d in selectCardDecision where d.Completed select d.SelectedCard).FirstOrDefault();
                if (moveCardToHand != null)
                {
                    IEnumerator moveCard1 = MoveCard(moveCardToHand, TurnTaker.ToHero().Hand, showMessage: true, decisionSources: selectCardDecision.CastEnumerable<SelectCardDecision, IDecision>());
                    // Removing it from the local list keeps it out of the top/bottom choice below.
                    revealedCards.Remove(moveCardToHand);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(moveCard1);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(moveCard1);
                        yield return null;
                    }
                }
                // Example: 3 revealed and 1 taken leaves 2, so one is chosen for the top and the
                // other goes to the bottom; 2 revealed and 1 taken leaves 1, which takes the
                // else-if branch.
                if (revealedCards.Count() > 1)
                {
                    selectCardDecision = new List<SelectCardDecision>();
                    // Not optional: the player must choose which card goes on top.
                    selectCard = SelectCard(HeroTurnTakerController, SelectionType.MoveCardOnDeck, revealedCards, selectCardDecision, optional: false);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(selectCard);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(selectCard);
                        yield return null;
                    }
                    Card cardToPutOnTop = (from d in selectCardDecision where d.SelectedCard != null select d.SelectedCard).FirstOrDefault();
                    if (cardToPutOnTop != null)
                    {
                        IEnumerator moveCard2 = MoveCard(moveCard: cardToPutOnTop, destination: TurnTaker.Deck, showMessage: true, decisionSources: selectCardDecision.CastEnumerable<SelectCardDecision, IDecision>());
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(moveCard2);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(moveCard2);
                            yield return null;
                        }
                        revealedCards.Remove(cardToPutOnTop);
                        // FirstOrDefault picks the first card still in the list for the bottom;
                        // for example, with 2 left and 1 put on top, this is the other one.
                        Card cardToPutOnBottom = revealedCards.FirstOrDefault();
                        if (cardToPutOnBottom != null)
                        {
                            IEnumerator moveCard3 = MoveCard(moveCard: cardToPutOnBottom, destination: TurnTaker.Deck, toBottom: true, showMessage: true, decisionSources: selectCardDecision.CastEnumerable<SelectCardDecision, IDecision>());
                            if (UseUnityCoroutines)
                            {
                                yield return GameController.StartCoroutine(moveCard3);
                            }
                            else
                            {
                                GameController.ExhaustCoroutine(moveCard3);
                                yield return null;
                            }
                        }
                    }
                }
                else if (revealedCards.Count() == 1)
                {
                    Card cardToPutBackInDeck = revealedCards.FirstOrDefault();
                    // The lone leftover is moved to the deck without toBottom, unlike the bottom
                    // move above.
                    IEnumerator moveCard = MoveCard(cardToPutBackInDeck, TurnTaker.ToHero().Deck, showMessage: true);
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(moveCard);
                    }
                    else
                    {
                        GameController.ExhaustCoroutine(moveCard);
                        yield return null;
                    }
                }
            }
        }
    }
}

/*
 * When played, moves this card next to the hero with the fewest cards in play. At the end of that
 * hero's turn, it discards a random card from that hero's hand and announces the title, or
 * announces that the hand was empty. Play adds the end-of-turn trigger only after a hero was found
 * and the card moved, so no trigger exists if the search returns nothing. The response looks up
 * the owner of the card's current location again each time it runs, rather than reusing the turn
 * taker captured when the trigger was added.
 */
namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Handelabra.Sentinels.Engine.Model;

    public class IndigoPinCardController : CardController
    {
        public IndigoPinCardController (Card card, TurnTakerController turnTakerController) : base (card, turnTakerController)
        {
            // Triggers are added by Play after the move, because AddTriggers reads the owner of
            // the card's location.
            AllowAddingTriggersBeforePlay = false;
        }
        
        public override IEnumerator Play()
        {
            List<Card> storedResults = new List<Card>();
            // If storedResults stays empty, the card is not moved and no trigger is added.
            IEnumerator coroutine = FindHeroWithFewestCardsInPlay(storedResults);

            // Either the engine schedules the coroutine or it runs to completion right away, so
            // storedResults is filled before it is read below.
            if (UseUnityCoroutines) {
                yield return GameController.StartCoroutine (coroutine);
            } else {
                GameController.ExhaustCoroutine (coroutine);
                yield return null;
            }

            if (storedResults.Count() > 0)
            {
                coroutine = MoveCard(Card, storedResults.First().NextToLocation);

                if (UseUnityCoroutines) {
                    yield return GameController.StartCoroutine (coroutine);
                } else {
                    GameController.ExhaustCoroutine (coroutine);
                    yield return null;
                }
                // The move is announced only when exactly one hero was returned.
                if (storedResults.Count() == 1)
                {
                    TurnTaker tt = Card.Location.OwnerTurnTaker;
                    coroutine = SendMessage("Indigo Pin moves next to " + tt.Name + "!", Priority.Low);
                    if (UseUnityCoroutines) {
                        yield return GameController.StartCoroutine (coroutine);
                    } else {
                        GameController.ExhaustCoroutine (coroutine);
                        yield return null;
                    }
                }
                AddTriggers();
            }
        }
        
        public override void AddTriggers()
        {
            TurnTaker tt = Card.Location.OwnerTurnTaker;
            // Keyed to the turn taker the card sits next to at the moment this runs.
            AddEndOfTurnTrigger(tt, DiscardCardResponse, TriggerType.DiscardCard);
        }
        
        private IEnumerator DiscardCardResponse(PhaseChangeAction phaseChange)
        {
            List<Card> storedResults = new List<Card>();
            TurnTaker tt = Card.Location.OwnerTurnTaker;
            // ToHero converts the owning turn taker so its controller, and through it the hand,
            // can be found.
            HeroTurnTakerController httc = GameController.FindHeroTurnTakerController(tt.ToHero());
            int cardsInHand = httc.HeroTurnTaker.Hand.Cards.Count();
            // Checking the hand first gives an empty hand its own message instead of a discard
            // attempt that finds nothing.
            if (cardsInHand > 0)
            {
                IEnumerator coroutine = DiscardRandomCardFromHand(httc, storedResults);

                if (UseUnityCoroutines) {
                    yield return GameController.StartCoroutine (coroutine);
                } else {
                    GameController.ExhaustCoroutine (coroutine);
                    yield return null;
                }
                // Only a card that was actually discarded is reported, named by the first entry in
                // storedResults.
                if (storedResults.Count() > 0)
                {
                    coroutine = SendMessage("Indigo Pin forced " + tt.Name + " to discard " + storedResults.First().Title + "!", Priority.Medium, null, true);
                    if (UseUnityCoroutines) {
                        yield return GameController.StartCoroutine (coroutine);
                    } else {
                        GameController.ExhaustCoroutine (coroutine);
                        yield return null;
                    }
                }
            }
            else
            {
                // Sent with the same priority arguments as the low-priority move message, naming
                // the hero and this card's title.
                IEnumerator coroutine = SendMessage(tt.Name + " does not have any cards for " + Card.Title + " to discard.", Priority.Low, null, true);
                if (UseUnityCoroutines) {
                    yield return GameController.StartCoroutine (coroutine);
                } else {
                    GameController.ExhaustCoroutine (coroutine);
                    yield return null;
                }
            }
        }
    }
}

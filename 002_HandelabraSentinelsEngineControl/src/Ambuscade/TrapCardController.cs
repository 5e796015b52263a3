/*
 * Serves as the base for Ambuscade trap cards, which go into the villain deck instead of staying
 * in play. Play announces the card, turns it face up, moves it into the deck and shuffles,
 * provided the card is not flipped. While face up in the deck, it waits for the turn taker
 * controller's check to find it on top. That check calls the subclass's DealTrapDamage and then
 * DiscardAfterDetonation, which turns the card face down and moves it to the trash.
 */
using System;
using System.Collections;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.Ambuscade;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public abstract class TrapCardController : CardController
    {
        public abstract IEnumerator DealTrapDamage();
           
        public TrapCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // Counts every card with this card's identifier that is face up in a deck, so copies
            // of the same trap are totalled together.
            SpecialStringMaker.ShowSpecialString(() => "There " + GameController.FindCardsWhere(c => c.Identifier == Card.Identifier && c.IsInDeck && c.IsFaceUp, true).Count().ToString_NumberOfCards(Card.Title + " trap") + " face-up in the villain deck.", () => true, null);
        }

        public override bool CanEnterPlay
        {
            get
            {
                // Reports false so the card is not treated as entering play; Play below sends it
                // into the deck instead.
                return false;
            }
        }

        public override bool AllowSpecialStringsInEffectsList
        {
            get
            {
                // Shows the special string in the effects list only while the card is face up in a
                // deck, that is, while it can still detonate.
                return Card.IsFaceUp && Card.Location.IsDeck;
            }
        }

        public override IEnumerator Play()
        {
            if (!Card.IsFlipped)
            {
                Log.Debug(LogName.MegaComputer, Card.Title + " is shuffled face-up into the villain deck...");
                IEnumerator message = SendMessage(Card.Title + " is shuffled face-up into the villain deck...", Priority.Medium, null, false);
                // The card is turned face up before the move, so it enters the deck face up and
                // the controller's check can recognize it there.
                Card.SetFaceUp(true);
                IEnumerator movingCardsToDeck = MoveCard(Card, TurnTaker.Deck, true, false, false, true, false, null, null, null);
                // Shuffling after the move puts the trap at a random depth, so the turn of its
                // detonation cannot be predicted.
                IEnumerator shuffling = ShuffleDeck(TurnTaker);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                    yield return base.GameController.StartCoroutine(movingCardsToDeck);
                    yield return base.GameController.StartCoroutine(shuffling);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(message);
                    base.GameController.ExhaustCoroutine(movingCardsToDeck);
                    base.GameController.ExhaustCoroutine(shuffling);
                    yield return null;
                }
            }
            yield break;
        }


        public IEnumerator DiscardAfterDetonation()
        {
            // Turning the card face down first keeps a discarded trap from counting as armed in
            // the special string.
            Card.SetFaceUp(false);
            IEnumerator discarding = MoveCard(Card, TurnTaker.Trash, false, false, false, true, false, null, null, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(discarding);
            }
            else
            {
                base.GameController.ExhaustCoroutine(discarding);
                yield return null;
            }
            yield break;
        }
    }
}

/*
 * Runs the Ambuscade villain's setup and trap detonation. At game start it puts H - 1 device cards
 * from the deck into play and shuffles the deck. AddTriggers registers hidden triggers that call
 * CheckForTrapResponse after one of this turn taker's cards moves, before this turn taker plays a
 * card, and after one of its locations is shuffled. When the checked deck card is a face-up trap,
 * the response announces it, lets the trap's TrapCardController deal damage, then discards it. The
 * detonatingTraps list is shared across these responses, and a separate trigger turns any face-up
 * trap face down once it lands anywhere but a deck.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class AmbuscadeTurnTakerController : TurnTakerController
    {
        /// <summary>
        /// Holds traps whose detonation is under way: a card is added before its message, damage
        /// and discard run and removed after them, so triggers fired during those steps skip the
        /// same card.
        /// </summary>
        public List<Card> detonatingTraps;

        public AmbuscadeTurnTakerController(TurnTaker turnTaker, GameController gameController) : base(turnTaker, gameController)
        {
            this.detonatingTraps = new List<Card>();
        }

        public override IEnumerator StartGame()
        {
            IEnumerator putIntoPlay = PutCardsIntoPlay_ShuffleDeck(new LinqCardCriteria((Card c) => c.IsDevice, "device", true, false), H - 1);
            // Under Unity the steps are yielded to the engine's coroutine runner; otherwise
            // ExhaustCoroutine runs them to the end at once and a single null is yielded.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(putIntoPlay);
            }
            else
            {
                base.GameController.ExhaustCoroutine(putIntoPlay);
                yield return null;
            }
            yield break;
        }

        public override void AddTriggers()
        {
            // The move and shuffle checks run after the action, but the play check runs before the
            // card is played.
            AddTrapTrigger<MoveCardAction>((MoveCardAction move) => move.CardToMove.Owner == base.TurnTaker, TriggerTiming.After);
            AddTrapTrigger<PlayCardAction>((PlayCardAction play) => play.TurnTakerController.TurnTaker == base.TurnTaker, TriggerTiming.Before);
            AddTrapTrigger<ShuffleCardsAction>((ShuffleCardsAction shuffle) => shuffle.Location.OwnerTurnTaker == base.TurnTaker, TriggerTiming.After);
            // Fires after a face-up trap moves to any location that is not a deck, such as the
            // trash or play, and makes it face down.
            Trigger<MoveCardAction> moveTrigger = new Trigger<MoveCardAction>(this.GameController, (MoveCardAction m) => m.CardToMove.IsTrap && m.CardToMove.IsFaceUp && !m.Destination.IsDeck, new Func<MoveCardAction, IEnumerator>(this.MakeFaceDownResponse), new TriggerType[]
                {
                    TriggerType.FlipCard
                }, TriggerTiming.After, new CardSource(base.CharacterCardController, null, false, false), null, false, true, null);
            base.GameController.AddTrigger<MoveCardAction>(moveTrigger);
        }

        /// <summary>
        /// Every trap check shares CheckForTrapResponse and differs only in action type, filter and
        /// timing; the Hidden trigger type and the character card as source are fixed here.
        /// </summary>
        private void AddTrapTrigger<T>(Func<T, bool> criteria, TriggerTiming timing) where T : GameAction
        {
            Trigger<T> trigger = new Trigger<T>(this.GameController, criteria, new Func<T, IEnumerator>(this.CheckForTrapResponse), new TriggerType[]
                {
                    TriggerType.Hidden
                }, timing, new CardSource(base.CharacterCardController, null, false, false), null, false, true, null);
            base.GameController.AddTrigger<T>(trigger);
        }

        private IEnumerator CheckForTrapResponse(GameAction action)
        {
            Card topCard = base.TurnTaker.Deck.TopCard;
            // For a play action the second card of the deck is checked instead of the top one,
            // when the deck has at least two cards. With a deck of [X, face-up Trap], a move
            // detonates nothing, but a play detonates Trap. A one-card deck falls back to its top
            // card, and an empty deck gives null, so nothing happens.
            if (action is PlayCardAction && base.TurnTaker.Deck.Cards.Count<Card>() >= 2)
            {
                topCard = base.TurnTaker.Deck.GetTopCards(2).ElementAt(1);
            }
            if (topCard != null && topCard.Owner == base.TurnTaker && topCard.IsTrap && topCard.IsFaceUp && !this.detonatingTraps.Contains(topCard))
            {
                this.detonatingTraps.Add(topCard);
                TrapCardController trapController = (TrapCardController)base.GameController.FindCardController(topCard);
                Log.Debug(LogName.MegaComputer, trapController.Card.Title + " is face-up on top of the villain deck!");
                IEnumerator trapMessage = base.GameController.SendMessageAction(trapController.Card.Title + " is face-up on top of the villain deck!", Priority.High, new CardSource(trapController, null, false, false), new Card[]
                    {
                        trapController.Card
                    }, false);
                IEnumerator trapDealsDamageAndDiscard = trapController.DealTrapDamage();
                IEnumerator trapDiscardsAfterDetonation = trapController.DiscardAfterDetonation();
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(trapMessage);
                    yield return base.GameController.StartCoroutine(trapDealsDamageAndDiscard);
                    yield return base.GameController.StartCoroutine(trapDiscardsAfterDetonation);
                }
                else
                {
                    // Logging is forced on while the three steps run, so the detonation is logged
                    // even when the log was silenced, and the previous setting is put back
                    // afterwards.
                    bool isSilent = Log.Silent;
                    Log.Silent = false;
                    base.GameController.ExhaustCoroutine(trapMessage);
                    base.GameController.ExhaustCoroutine(trapDealsDamageAndDiscard);
                    base.GameController.ExhaustCoroutine(trapDiscardsAfterDetonation);
                    Log.Silent = isSilent;
                    yield return null;
                }
                this.detonatingTraps.Remove(topCard);
            }

            yield return null;
        }

        /// <summary>
        /// Sets the face directly rather than through a flip action, so the change raises no
        /// further action.
        /// </summary>
        private IEnumerator MakeFaceDownResponse(MoveCardAction m)
        {
            m.CardToMove.SetFaceUp(false);
            yield return null;
            yield break;
        }
    }
}

/*
 * Moves a fixed set of cards to the top or bottom of one location as a single game action. The
 * constructors capture the cards, the destination and the responsible turn taker. When the action
 * resolves, DoActionOnSuccess handles the cards one at a time in list order: it runs leave-play
 * steps before each move, performs the move, writes a journal entry, and then cleans up after the
 * move. The CardSource constructor is the one here that sets CardSource, which supplies the source
 * card for those journal entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class BulkMoveCardsAction : GameAction
    {
        #region Properties

        public IEnumerable<Card> CardsToMove { get; private set; }

        public Location Destination { get; private set; }

        public bool ToBottom { get; private set; }

        public TurnTaker ResponsibleTurnTaker { get; private set; }

        #endregion //Properties

        public BulkMoveCardsAction(GameController gameController, IEnumerable<Card> cardsToMove, Location destination, bool toBottom, TurnTaker responsibleTurnTaker)
            : base(gameController)
        {
            // ToList takes a snapshot of the sequence. A lazy query over card locations is
            // therefore not re-evaluated while the loop below moves those same cards.
            this.CardsToMove = cardsToMove.ToList();
            this.Destination = destination;
            this.ToBottom = toBottom;
            this.ResponsibleTurnTaker = responsibleTurnTaker;
        }

        /// <summary>
        /// Chains to the first constructor, passing cardSource.GameController, and then stores the
        /// card source. The journal entries in DoActionOnSuccess read their source card from it.
        /// </summary>
        public BulkMoveCardsAction(CardSource cardSource, IEnumerable<Card> cardsToMove, Location destination, bool toBottom, TurnTaker responsibleTurnTaker) : this(cardSource.GameController, cardsToMove, destination, toBottom, responsibleTurnTaker)
        {
            this.CardSource = cardSource;
        }

        public override string ToString()
        {
            return String.Format("[BulkMoveCardsAction: Source={0}, CardsToMove={1}, Destination={2}]", SourceString, CardsToMove.ToRecursiveString(", "), Destination.Name);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            string topOrBottom = this.ToBottom ? "bottom" : "top";
            Log.Debug(LogName.ResolvedAction, String.Format("{0} moves {1} cards to the {2} of {3}'s {4}.", this.SourceString, this.CardsToMove.Count(), topOrBottom, this.Destination.OwnerName, this.Destination.Name));

            foreach (Card card in CardsToMove)
            {
                CardController cardController = this.GameController.FindCardController(card);

                // Leave-play handling runs only when a card goes from in play to a place that is
                // not in play. A move from play to play, or from hand to deck, skips it.
                // Before-destroy actions finish before the move, and the controller is added as an
                // inhibitor after them.
                if (card.IsInPlayAndNotUnderCard && !Destination.IsInPlayAndNotUnderCard)
                {
                    IEnumerator coroutine = cardController.PerformBeforeDestroyActions();
                    if (UseUnityCoroutines)
                    {
                        yield return GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        this.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                    GameController.AddInhibitor(cardController);
                }

                // The origin is read before MoveCard changes card.Location, because the journal
                // entry needs both ends of the move.
                Location origin = card.Location;
                card.Owner.MoveCard(card, Destination, ToBottom, 0);

                Card source = this.CardSource != null ? this.CardSource.Card : null;
                GameController.Game.Journal.RecordMoveCard(source, card, origin, Destination, ToBottom, ResponsibleTurnTaker);

                // This is checked after the move, so any card now out of play loses its triggers,
                // whether or not it was in play before.
                if (!card.IsInPlayAndNotUnderCard)
                {
                    cardController.RemoveAllTriggers();

                    // Only cards with both HitPoints and MaximumHitPoints reach SetMaximumHP. They
                    // pass it their current maximum and true.
                    if (card.HitPoints.HasValue)
                    {
                        if (card.MaximumHitPoints.HasValue)
                        {
                            card.SetMaximumHP(card.MaximumHitPoints.Value, true);
                        }
                    }
                }
            }
            yield return null;
        }
    }
}

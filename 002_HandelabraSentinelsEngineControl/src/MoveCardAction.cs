/*
 * Game action that moves one card to a location and records where it came from. On success it
 * moves the card through its owner, logs the move and records it in the game journal. It then runs
 * enter-play handling for targets newly arriving in a play area, and cleanup for cards that have
 * left play. Each nested coroutine is either started through the controller or exhausted on the
 * spot, depending on `UseUnityCoroutines`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class MoveCardAction : GameAction
    {
        public MoveCardAction(GameController gameController, Card cardToMove, Location destination, bool toBottom, int? offset, IEnumerable<IDecision> decisionSources, TurnTaker responsibleTurnTaker)
            : base(gameController)
        {
            CardToMove = cardToMove;
            // The origin is read when the action is built, not when it resolves. The journal
            // record and the friendly message both report this captured location.
            Origin = CardToMove.Location;
            Destination = destination;
            ToBottom = toBottom;
            Offset = offset;
            DecisionSources = decisionSources;
            ResponsibleTurnTaker = responsibleTurnTaker;
        }

        public MoveCardAction(CardSource cardSource, Card cardToMove, Location destination, bool toBottom, int? offset, IEnumerable<IDecision> decisionSources, TurnTaker responsibleTurnTaker)
            : this(cardSource.GameController, cardToMove, destination, toBottom, offset, decisionSources, responsibleTurnTaker)
        {
            this.CardSource = cardSource;
        }

        public Card CardToMove
        {
            get;
            set;
        }

        public Location Origin
        {
            get;
            set;
        }

        public Location Destination
        {
            get;
            set;
        }

        public bool ToBottom
        {
            get;
            set;
        }

        public int? Offset
        {
            get;
            set;
        }

        public TurnTaker ResponsibleTurnTaker
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return String.Format("[MoveCardAction: Source={0}, CardToMove={1}, Destination={2}, ToBottom={3}, Offset={4}]",
                SourceString, CardToMove.Title, Destination.GetFriendlyName(), ToBottom, Offset);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            CardController cardController = GameController.FindCardController(CardToMove);

            // This is read before the move because both branches below compare the card's state
            // before and after it.
            bool wasInPlayAndNotUnderCard = cardController.Card.IsInPlayAndNotUnderCard;

            if (Destination.Name == LocationName.OutOfGame)
            {
                // A card headed out of the game has its controller registered as an inhibitor
                // before the move happens.
                GameController.AddInhibitor(cardController);
            }

            // A null offset is passed to the owner's `MoveCard` as 0.
            int offset = Offset.HasValue ? Offset.Value : 0;

            CardToMove.Owner.MoveCard(CardToMove, Destination, ToBottom, offset);

            Log.Debug(LogName.ResolvedAction, GetFriendlyMoveString());
            Log.Debug(LogName.ActionInfo, string.Format("[DecisionSources: " + DecisionSources.ToCommaList<IDecision>(false, false, null) + "]"));

            // With no `CardSource`, the journal gets null as the source card.
            Card source = CardSource != null ? CardSource.Card : null;
            GameController.Game.Journal.RecordMoveCard(source, CardToMove, Origin, Destination, ToBottom, ResponsibleTurnTaker);

            // Only a card with maximum hit points that was not already in play (and not under a
            // card) and now lands in a play area counts as entering. A target drawn from a deck
            // into play qualifies; one moved between play areas does not.
            if (CardToMove.MaximumHitPoints.HasValue && !wasInPlayAndNotUnderCard && Destination.Name == LocationName.PlayArea)
            {
                IEnumerator coroutine = GameController.TargetEntersPlay(CardToMove, CardSource);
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

            // This runs when the card was in play before the move and is no longer in play or now
            // sits under a card.
            if (wasInPlayAndNotUnderCard && !CardToMove.IsInPlayAndNotUnderCard)
            {
                // Before-destroy actions are skipped when the new location is out of the game.
                // Triggers are still removed in either case.
                if (!CardToMove.Location.IsOutOfGame)
                {
                    IEnumerator coroutine = cardController.PerformBeforeDestroyActions();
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

                cardController.RemoveAllTriggers();

                // Only cards that have both hit points and maximum hit points get `SetMaximumHP`
                // called with their current maximum.
                if (CardToMove.HitPoints.HasValue)
                {
                    if (CardToMove.MaximumHitPoints.HasValue)
                    {
                        CardToMove.SetMaximumHP(CardToMove.MaximumHitPoints.Value, true);
                    }
                }
            }

            yield return null;
        }

        /// <summary>
        /// Returns true only when a `CardSource` exists, its card passes `first`, and the moved
        /// card passes `second`. Without a `CardSource` the answer is false, never null.
        /// </summary>
        public override bool? DoesFirstCardAffectSecondCard(Func<Card, bool> first, Func<Card, bool> second)
        {
            bool canBeDestroyed = false;
            if (CardSource != null)
            {
                canBeDestroyed = first(CardSource.Card) && second(CardToMove);
            }

            return canBeDestroyed;
        }

    
        /// <summary>
        /// Assembles source, verb, from and to parts. For example, with source card X moving card Y
        /// from deck A to the bottom of deck B, the result is "X moved Y from the top of A to the
        /// bottom of B."
        /// </summary>
        public string GetFriendlyMoveString()
        {
            string from = Origin.GetFriendlyName();
            string to = Destination.GetFriendlyName();

            if (Destination.IsDeck && ToBottom)
            {
                if (Origin.IsDeck)
                {
                    from = "the top of " + from;
                }
                to = "the bottom of " + to;
            }

            string moved = " moved " + CardToMove.Title;
            // When a card moves itself, the wording becomes "X was moved" instead of repeating its
            // title.
            if (CardSource != null && CardSource.Card == CardToMove)
            {
                moved = " was moved";
            }

            string froms = " from " + from;
            // The "from" part is dropped when the origin is in play and not under a card.
            if (Origin.IsInPlayAndNotUnderCard)
            {
                froms = string.Empty;
            }

            string tos = " to " + to;
            // Next-to and under-card destinations get no " to ", only a space before their
            // friendly name.
            if (Destination.IsNextToCard || Destination.IsUnderCard)
            {
                tos = " " + to;
            }

            // With no `CardSource`, the message names `GameController` as the mover.
            string source = "GameController";
            if (CardSource != null)
            {
                source = CardSource.Card.Title;
            }

            return source + moved + froms + tos + ".";
        }
    }
}

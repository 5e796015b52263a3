/*
 * Destroys one card in two phases. DoActionOnSuccess checks whether the card can be destroyed; if
 * so it flags the card, runs its before-destroy actions, logs and inhibits it early when it has no
 * when-destroyed triggers, defaults the destination to the owner's trash and records the
 * destruction in the journal, and otherwise it only reports the failed attempt through
 * DestroyAttempted. RunAfterActionAndAfterTriggers then finishes a successful destruction: it logs
 * and inhibits if that has not happened yet, moves the card to the stored destination, restores
 * hit points, clears the destroying flag and runs after-destroyed actions.
 * SetPostDestroyDestination changes where the card goes, as long as it is called before the move
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class DestroyCardAction : GameAction
    {
        /// <summary>
        /// WasCardDestroyed starts false, so it stays false when the card cannot be destroyed or
        /// the action never resolves.
        /// </summary>
        public DestroyCardAction(GameController gameController, CardController target, string overrideOutput, GameAction actionSource)
            : base(gameController)
        {
            CardToDestroy = target;
            OverrideOutput = overrideOutput;
            WasCardDestroyed = false;
            this.ActionSource = actionSource;
        }

        /// <summary>
        /// Same as the other constructor, but it also stores the CardSource, which later decides
        /// between the "destroys itself" and the "destroys X" log wording.
        /// </summary>
        public DestroyCardAction(CardSource cardSource, CardController target, string overrideOutput, GameAction actionSource)
            : this(cardSource.GameController, target, overrideOutput, actionSource)
        {
            this.CardSource = cardSource;
        }

        public CardController CardToDestroy { get; private set; }
        public string OverrideOutput { get; private set; }

        private bool canChangeDestination = true;
        /// <summary>
        /// Returns false once the flag has been cleared or once the destination is a location named
        /// OutOfGame, so a card headed out of the game cannot be sent anywhere else.
        /// </summary>
        public bool PostDestroyDestinationCanBeChanged {
            get
            {
                return canChangeDestination && (postDestroyDestination == null || !postDestroyDestination.Name.Equals(LocationName.OutOfGame));
            }
            set
            {
                this.canChangeDestination = value;
            }
        }
        /// <summary>
        /// Null means the card is not moved afterwards; DoActionOnSuccess fills in the owner's
        /// trash unless PreventMoveToTrash is set.
        /// </summary>
        private Location postDestroyDestination;
        private IEnumerable<IDecision> postDestroyDestinationDecisionSources;

        /// <summary>
        /// Only stops the default trash destination from being filled in; a destination set earlier
        /// through SetPostDestroyDestination is still used.
        /// </summary>
        public bool PreventMoveToTrash { get; set; }
        /// <summary>
        /// Read by InhibitCard: when true, the card keeps its triggers while it is being inhibited.
        /// </summary>
        public bool PreventRemoveTriggers { get; set; }
        /// <summary>
        /// Was the card destroyed successfully?
        /// Set to false if a card cannot be destroyed or this action is not resolved.
        /// </summary>
        public bool WasCardDestroyed { get; private set; }
        public GameAction ActionSource { get; private set; }

        public override string ToString()
        {
            return String.Format("[DestroyCardAction: Source={0}, CardToDestroy={1}]", this.SourceString, CardToDestroy.Card.Title);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            if (CardToDestroy.CanBeDestroyed)
            {
                // IsBeingDestroyed stays true from here until RunAfterActionAndAfterTriggers
                // clears it, after the move and the hit point restore.
                CardToDestroy.IsBeingDestroyed = true;
                this.WasCardDestroyed = true;

                IEnumerator coroutine = CardToDestroy.PerformBeforeDestroyActions();
                // Under Unity the coroutine runs through StartCoroutine; otherwise
                // ExhaustCoroutine runs it to completion before a single null is yielded. Every
                // coroutine call in these actions follows this pattern.
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(coroutine);
                }
                else
                {
                    GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }

                // Output just so the destruction is logged in the game log before all remaining triggers are performed
                if (!CardToDestroy.HasWhenDestroyedTriggers)
                {
                    if (CardSource != null && CardSource.CardController == CardToDestroy)
                    {
                        Log.Debug(LogName.ResolvedAction, String.Format("{0} destroys itself!", this.SourceString));
                    }
                    else
                    {
                        Log.Debug(LogName.ResolvedAction, String.Format("{0} destroys {1}!", this.SourceString, CardToDestroy.Card.Title));
                    }
                    // Cards with when-destroyed triggers skip this early inhibit, so those
                    // triggers can still fire; they are inhibited later in
                    // RunAfterActionAndAfterTriggers.
                    InhibitCard();
                }

                // Move the card to the trash
                if (!PreventMoveToTrash && this.postDestroyDestination == null)
                {
                    this.postDestroyDestination = CardToDestroy.Card.Owner.Trash;
                }

                Card cardSourceCard = CardSource != null ? CardSource.Card : null;
                // The card has not moved yet, so its current Location is recorded as the origin,
                // together with the planned destination, which may be null.
                this.GameController.Game.Journal.RecordDestroyCard(cardSourceCard, CardToDestroy.Card, CardToDestroy.Card.Location, this.postDestroyDestination);
            }
            else
            {
                // WasCardDestroyed stays false on this path, so RunAfterActionAndAfterTriggers
                // does nothing.
                IEnumerator destroyAttemptE = CardToDestroy.DestroyAttempted(this);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(destroyAttemptE);
                }
                else
                {
                    GameController.ExhaustCoroutine(destroyAttemptE);
                    yield return null;
                }
            }

            yield return null;
        }

        public override IEnumerator RunAfterActionAndAfterTriggers()
        {
            if (!GameController.IsGameOver)
            {
                if (this.WasCardDestroyed)
                {
                    // The IsInhibited check is meant to avoid logging and inhibiting a second time
                    // after DoActionOnSuccess has already done both.
                    if (!GameController.IsInhibited(CardToDestroy, null))
                    {
                        if (CardSource != null && CardSource.CardController == CardToDestroy)
                        {
                            Log.Debug(LogName.ResolvedAction, String.Format("{0} destroys itself!", this.SourceString));
                        }
                        else
                        {
                            Log.Debug(LogName.ResolvedAction, String.Format("{0} destroys {1}!", this.SourceString, CardToDestroy.Card.Title));
                        }
                        InhibitCard();
                    }


                    if (this.postDestroyDestination != null)
                    {
                        // The move has no deciding hero, and it reads the destination at this
                        // moment, so any SetPostDestroyDestination call that came before now takes
                        // effect.
                        IEnumerator coroutine = this.GameController.MoveCard(null, CardToDestroy.Card, postDestroyDestination, false, false, true, decisionSources: postDestroyDestinationDecisionSources);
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

                    // Only cards that have a maximum HP are restored, so a destroyed target comes
                    // back at full health if it returns.
                    if (CardToDestroy.Card.MaximumHitPoints.HasValue)
                    {
                        CardToDestroy.Card.RestoreHPToMaximum();
                    }

                    CardToDestroy.IsBeingDestroyed = false;

                    if (CardToDestroy.HasAfterDestroyedActions)
                    {
                        // Allow the destroyed card to perform after destroy actions
                        GameController.AddInhibitorException(CardToDestroy, delegate (GameAction d) { return true; });
                        IEnumerator coroutine = CardToDestroy.PerformAfterDestroyedActions();
                        if (UseUnityCoroutines)
                        {
                            yield return GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                        // The exception added just above lets every game action through for this
                        // card while it is inhibited; removing it afterwards puts the inhibition
                        // back into full force.
                        GameController.RemoveInhibitorException(CardToDestroy);
                    }
                }
            }
            yield break;
        }

        /// <summary>
        /// Character cards lose their triggers, unless PreventRemoveTriggers is set, but are never
        /// given an inhibitor.
        /// </summary>
        private void InhibitCard()
        {
            if (!PreventRemoveTriggers)
            {
                CardToDestroy.RemoveAllTriggers();
            }
            if (!(CardToDestroy is CharacterCardController))
            {
                GameController.AddInhibitor(CardToDestroy);
            }
        }

        /// <summary>
        /// Without a CardSource this returns false rather than null; otherwise both predicates must
        /// hold, the first on the source card and the second on the destroyed card.
        /// </summary>
        public override bool? DoesFirstCardAffectSecondCard(Func<Card, bool> first, Func<Card, bool> second)
        {
            if (CardSource != null)
            {
                return first(CardSource.Card) && second(CardToDestroy.Card);
            }
            return false;
        }

        /// <summary>
        /// When the destination is locked, the call is silently ignored and both the location and
        /// the decision sources stay as they were.
        /// </summary>
        public void SetPostDestroyDestination(Location destination, IEnumerable<IDecision> decisionSources = null)
        {
            if (this.PostDestroyDestinationCanBeChanged)
            {
                this.postDestroyDestination = destination;
                this.postDestroyDestinationDecisionSources = decisionSources;
            }
        }

    }
}

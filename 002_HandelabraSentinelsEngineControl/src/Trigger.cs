/*
 * Pairs a criteria test on actions of type T with a response coroutine, along with the data used
 * to pick and order triggers: timing, types, source card and status effect.
 * DoesMatchTypeAndCriteria filters an incoming GameAction, ActionPerformed runs the response on
 * it, and CompareTo orders triggers by their source cards' PlayIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Responds to actions of type T that meet its criteria, before or after they happen.
    /// Triggers sort by the play order of the cards that made them.
    /// </summary>
    public class Trigger<T> : ITrigger where T : GameAction
    {
        /// <summary>
        /// By default the trigger requires the action to succeed, is not conditional, and leaves
        /// IsActionOptional null.
        /// </summary>
        public Trigger(GameController gameController, Func<T, bool> criteria, Func<T, IEnumerator> response, IEnumerable<TriggerType> types, TriggerTiming timing, CardSource cardSource, IEnumerable<ActionDescription> actionDescriptions = null, bool isConditional = false, bool requireActionSuccess = true, bool? isActionOptional = null)
        {
            this.GameController = gameController;
            this.Criteria = criteria;
            this.Response = response;
            this.Types = types;
            this.Timing = timing;
            this.CardSource = cardSource;
            this.ActionDescriptions = actionDescriptions;
            this.IsConditionalOnSimilar = isConditional;
            this.RequireActionSuccess = requireActionSuccess;
            this.IsActionOptional = isActionOptional;
        }

        public GameController GameController { get; private set; }

        /// <summary>
        /// Criteria and Response can still be replaced after construction, unlike the rest of the
        /// setup.
        /// </summary>
        public Func<T, bool> Criteria { get; set; }

        public Func<T, IEnumerator> Response { get; set; }

        public Type ActionType
        {
            get { return typeof(T); }
        }

        public CardSource CardSource { get; private set; }

        public bool IsConditionalOnSimilar { get; private set; }

        public bool IsStatusEffect
        {
            // StatusEffect is never set by the constructor, so a trigger counts as a status effect
            // only once it is assigned.
            get { return StatusEffect != null; }
        }

        public StatusEffect StatusEffect { get; set; }

        public TriggerTiming Timing { get; private set; }

        public IEnumerable<TriggerType> Types { get; private set; }

        public bool RequireActionSuccess { get; private set; }

        public IEnumerable<ActionDescription> ActionDescriptions { get; private set; }

        public bool? IsActionOptional { get; private set; }

        public IEnumerator ActionPerformed(GameAction action)
        {
            // The cast is unchecked: passing an action that is not a T throws
            // InvalidCastException.
            return Response((T)action);
        }

        /// <summary>
        /// Criteria read the action's parts without checks (its card source, a damage source), so
        /// an action that lacks the part they read does not match.
        /// </summary>
        public bool DoesMatchTypeAndCriteria(GameAction action)
        {
            if (!(action is T))
            {
                return false;
            }
            try
            {
                return Criteria((T)action);
            }
            catch (NullReferenceException)
            {
                // Only NullReferenceException is swallowed; any other exception from the criteria
                // reaches the caller.
                return false;
            }
        }

        public int CompareTo(ITrigger other)
        {
            // A missing source or source card gives a null index, and Nullable.Compare ranks null
            // before any value, so such a trigger sorts ahead of a card with PlayIndex 0; cards at
            // 2 and 5 compare negative.
            int? mine = CardSource != null && CardSource.Card != null ? CardSource.Card.PlayIndex : null;
            int? theirs = other.CardSource != null && other.CardSource.Card != null ? other.CardSource.Card.PlayIndex : null;
            return Nullable.Compare(mine, theirs);
        }

        public override string ToString()
        {
            string card = CardSource != null && CardSource.Card != null ? CardSource.Card.Title : "GameController";
            return string.Format("[Trigger<{0}>: Card={1}, Timing={2}, Types={3}]", typeof(T).Name, card, Timing, Types.ToCommaList());
        }
    }
}

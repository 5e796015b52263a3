using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Triggers can be compared to one another, so a set of them can be sorted.
    /// </summary>
    public interface ITrigger : IComparable<ITrigger>
    {
        Type ActionType { get; }

        CardSource CardSource { get; }

        bool IsConditionalOnSimilar { get; }

        bool IsStatusEffect { get; }

        StatusEffect StatusEffect { get; set; }

        TriggerTiming Timing { get; }

        IEnumerable<TriggerType> Types { get; }

        /// <summary>
        /// When true, the trigger responds only after the action actually succeeded.
        /// </summary>
        bool RequireActionSuccess { get; }

        /// <summary>
        /// This trigger will only respond to Actions that have at least one of these descriptons.
        /// </summary>
        IEnumerable<ActionDescription> ActionDescriptions { get; }

        /// <summary>
        /// If true, this trigger can only be attempted if the action that created it was actually chosen.
        /// If false, this trigger can only be attempted if the action that created it was not chosen.
        /// If null, whether or not the action that created it was chosen is irrelevant.
        /// </summary>
        bool? IsActionOptional { get; }

        /// <summary>
        /// Runs the trigger's effect as a coroutine for the matched action.
        /// </summary>
        IEnumerator ActionPerformed(GameAction action);

        /// <summary>
        /// Checks the action type and criteria only; timing is given separately by Timing.
        /// </summary>
        bool DoesMatchTypeAndCriteria(GameAction action);
    }
}

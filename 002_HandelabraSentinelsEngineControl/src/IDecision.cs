using System;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// A pending choice; AutoDecide, ChooseIndex and Skip are the ways to settle it.
    /// </summary>
    public interface IDecision
    {
        bool AllowAutoDecide { get; }

        CardSource CardSource { get; }

        bool Completed { get; }

        String DecisionIdentifier { get; }

        GameAction GameAction { get; }

        HeroTurnTakerController HeroTurnTakerController { get; }

        bool IsOptional { get; }

        /// <summary>
        /// Settable, unlike most members, so it can change after the decision is made.
        /// </summary>
        bool PendingConsequences { get; set; }

        SelectionType SelectionType { get; }

        /// <summary>
        /// Nullable; null leaves the decision without a place in a sequence.
        /// </summary>
        int? SequenceIndex { get; set; }

        /// <summary>
        /// Gets a value indicating whether or not this decision has been explicitly cancelled.
        /// </summary>
        /// <value><c>true</c> if was cancelled; otherwise, <c>false</c>.</value>
        bool WasCancelled { get; set; }

        /// <summary>
        /// In addition to CardSource.Description, this method can be overridden to provide more
        /// information to display to the player in UI.
        /// </summary>
        Func<string> ExtraInfo { get; }

        void AutoDecide();

        void ChooseIndex(int index);

        void Skip();

        string ToStringForMultiplayerDebugging();

        /// <summary>
        /// Returns null when neither outcome can be determined.
        /// </summary>
        bool? DoesFirstCardAffectSecondCard(Func<Card, bool> first, Func<Card, bool> second);
    }
}

using Handelabra.Sentinels.Engine.Model;
using System;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Shared state for a pending player choice; subclasses supply how an index is chosen.
    /// </summary>
    public abstract class DecisionBase : IDecision
    {
        public virtual bool AllowAutoDecide { get; set; }
        // The card that caused this decision to occur.
        public virtual CardSource CardSource { get; private set; }
        // Whether this decision is done or cancelled.
        public virtual bool Completed { get { return false; } }
        // Unique sequencial identifier
        public string DecisionIdentifier { get; private set; }
        // The action that triggered this decision, if any.
        public GameAction GameAction { get; private set; }
        // Reference to the current GameController class.
        public GameController GameController { get; protected set; }
        // The HeroTurnTakerController that made this.
        public virtual HeroTurnTakerController HeroTurnTakerController { get; private set; }
        // True if this decision could be skipped.
        public virtual bool IsOptional { get; protected set; }
        // Flag for doing things after the decisions complete.
        public virtual bool PendingConsequences { get; set; }
        // The type of decision this is.
        public virtual SelectionType SelectionType { get; protected set; }
        // Override the selection type
        public int? SelectionTypeOrdinal { get; set; }
        // The index of the sequence this decision was requested.
        public virtual int? SequenceIndex { get; set; }
        // Whether this decision was cancelled.
        public virtual bool WasCancelled { get; set; }
        /// <summary>
        /// Optional callback supplying additional text for the decision.
        /// </summary>
        public Func<string> ExtraInfo { get; set; }

        public DecisionBase(GameController gameController, HeroTurnTakerController heroController, CardSource cardSource = null, string overrideIdentifier = null, GameAction gameAction = null)
        {
            this.GameController = gameController;
            this.HeroTurnTakerController = heroController;
            this.CardSource = cardSource;
            this.IsOptional = false;
            this.GameAction = gameAction;
            // Preview mode assigns no identifier, so DecisionIdentifier stays null and the game's
            // identifier sequence is not advanced by previews.
            if (!gameController.PreviewMode)
            {
                // An override identifier reuses a given id instead of drawing a new one from the
                // game.
                if (overrideIdentifier != null)
                {
                    DecisionIdentifier = overrideIdentifier;
                }
                else
                {
                    DecisionIdentifier = gameController.Game.GetNextDecisionIdentifier().ToString();
                }
            }
        }

        public virtual void AutoDecide()
        {
        }

        /// <summary>
        /// Subclasses apply the player's pick; the meaning of index depends on the decision type.
        /// </summary>
        public abstract void ChooseIndex(int index);

        // Does something to choose not to make a decision...activate an effect without discarding or switchover without playing.
        public virtual void Skip()
        {
        }

        public virtual string ToStringForMultiplayerDebugging()
        {
            // Decisions without a hero controller omit the name instead of failing on null.
            string heroTextName = HeroTurnTakerController == null ? string.Empty : " " + HeroTurnTakerController.Name;
            // Type name has "Decision" stripped, e.g. SelectCardDecision shows as "SelectCard".
            return string.Format("[{0}/{1} D{2}{3}]", GetType().Name.Replace("Decision", string.Empty), SelectionType, DecisionIdentifier, heroTextName);
        }

        public virtual bool? DoesFirstCardAffectSecondCard(Func<Card, bool> first, Func<Card, bool> second)
        {
            // Null means the relation is unknown; subclasses may answer true or false.
            return null;
        }
    }
}

/*
 * Represents one phase of a turn taker's turn and tracks how many times its action may still be
 * taken. The count starts from a base value, or from the number of cards in the game that match a
 * criteria, then adds modifiers and subtracts actions already used. A null count means the phase
 * has no counted actions. FriendlyPhaseName turns the count into a plural label, and SkipPhase and
 * ResetPhaseActionProperties clear the counters. Custom serialization reads an older key for the
 * base value as well as the current one.
 */
namespace Handelabra.Sentinels.Engine.Model
{
    using System;
    using System.Runtime.Serialization;
    using System.Linq;

    [Serializable]
    public class TurnPhase : ISerializable
    {
        #region Properties (7)

        /// <summary>
        /// Base number of actions; null when the phase has no counted actions.
        /// </summary>
        public int? PhaseActionCountRoot { get; set; }

        /// <summary>
        /// When set, the number of cards in the game matching this criteria replaces
        /// PhaseActionCountRoot.
        /// </summary>
        public CardCriteria OverrideBaseCountWithNumberOfMatchingCards { get;set;}

        /// <summary>
        /// Added to the base; null counts as zero.
        /// </summary>
        public int? PhaseActionCountModifiers { get; set; }
        /// <summary>
        /// Subtracted from the base; null counts as zero.
        /// </summary>
        public int? PhaseActionCountUsed { get; set; }

        public bool CanPerformAction { get; set; }
        /// <summary>
        /// Gets a value indicating whether this <see cref="TurnPhase"/> was skipped.
        /// </summary>
        public bool WasSkipped { get; set; }
        public Phase Phase { get; private set; }
        public TurnTaker TurnTaker { get; private set; }

        #endregion Properties

        #region Constructors (2)

        public TurnPhase(TurnTaker turnTaker, Phase phase)
        {
            TurnTaker = turnTaker;
            Phase = phase;
            // A new phase starts with its action allowed and all counters null.
            CanPerformAction = true;
        }

        public TurnPhase(SerializationInfo info, StreamingContext context)
        {
            // The older key is read first and passed as the default for the current key.
            // PhaseActionCountRoot therefore wins when both keys exist, and the old value is kept
            // when only it exists.
            this.PhaseActionCountRoot = SerializationHelper.TryLoadProperty<int?>(info, "AvailableActionCount", true, null);//old name
            this.PhaseActionCountRoot = SerializationHelper.TryLoadProperty<int?>(info, "PhaseActionCountRoot", true, this.PhaseActionCountRoot);
            this.OverrideBaseCountWithNumberOfMatchingCards = SerializationHelper.TryLoadProperty<CardCriteria>(info, "OverrideBaseCountWithNumberOfMatchingCards", true);
            this.PhaseActionCountModifiers = SerializationHelper.TryLoadProperty<int?>(info, "PhaseActionCountModifiers", true, null);
            this.PhaseActionCountUsed = SerializationHelper.TryLoadProperty<int?>(info, "PhaseActionCountUsed", true, null);
            // A missing flag loads as false, while the constructor starts it at true.
            this.CanPerformAction = SerializationHelper.TryLoadProperty<bool>(info, "CanPerformAction", true, false);
            this.WasSkipped = SerializationHelper.TryLoadProperty<bool>(info, "WasSkipped", true, false);
            // Phase falls back to Start if it is absent.
            Phase = SerializationHelper.TryLoadProperty<Phase>(info, "Phase", false, Model.Phase.Start);
            TurnTaker = SerializationHelper.TryLoadProperty<TurnTaker>(info, "TurnTaker", false);
        }

        #endregion Constructors

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            //we don't save AvailableActionCount so it'll be saved as null
            //meaning we'll be looking for PhaseActionCountRoot for the jason file
            SerializationHelper.SaveProperty<int?>(info, "PhaseActionCountRoot", this.PhaseActionCountRoot);
            SerializationHelper.SaveProperty<CardCriteria>(info, "OverrideBaseCountWithNumberOfMatchingCards", this.OverrideBaseCountWithNumberOfMatchingCards);
            SerializationHelper.SaveProperty<int?>(info, "PhaseActionCountModifiers", this.PhaseActionCountModifiers);
            SerializationHelper.SaveProperty<int?>(info, "PhaseActionCountUsed", this.PhaseActionCountUsed);
            SerializationHelper.SaveProperty<bool>(info, "CanPerformAction", this.CanPerformAction);
            SerializationHelper.SaveProperty<bool>(info, "WasSkipped", this.WasSkipped);
            SerializationHelper.SaveProperty<Phase>(info, "Phase", this.Phase);
            SerializationHelper.SaveProperty<TurnTaker>(info, "TurnTaker", this.TurnTaker);
        }

        #region Methods (9)

        // Public Methods (8) 

        public string FriendlyPhaseName
        {
            get
            {
                string phaseName = Phase.ToFriendlyString();
                int? count = GetPhaseActionCount();
                // Only counts above one get plural wording; a count of one or null keeps the base
                // label. A count of 3 in PlayCard gives "Play 3 Cards". Phases other than play,
                // power and draw keep their base label whatever the count.
                if (count != null && (int)count > 1)
                {
                    switch (Phase)
                    {
                        case Model.Phase.PlayCard:
                            phaseName = string.Format("Play {0} Cards", count);
                            break;
                        case Model.Phase.UsePower:
                            phaseName = string.Format("Use {0} Powers", count);
                            break;
                        case Model.Phase.DrawCard:
                            phaseName = string.Format("Draw {0} Cards", count);
                            break;
                        default:
                            break;
                    }
                }
                return phaseName;
            }
        }

        public bool IsDrawCard
        {
            get
            {
                return Phase == Model.Phase.DrawCard;
            }
        }

        public bool IsEnd
        {
            get
            {
                return Phase == Model.Phase.End;
            }
        }

        public bool IsEnvironment
        {
            get
            {
                // Delegates to the owning turn taker, as IsHero and IsVillain also do.
                return TurnTaker.IsEnvironment;
            }
        }

        public bool IsHero
        {
            get
            {
                return TurnTaker.IsHero;
            }
        }

        public bool IsPlayCard
        {
            get
            {
                return Phase == Model.Phase.PlayCard;
            }
        }

        public bool IsStart
        {
            get {
                return Phase == Model.Phase.Start;
            }
        }

        public bool IsUseIncapacitatedAbility
        {
            get
            {
                return Phase == Model.Phase.UseIncapacitatedAbility;
            }
        }

        public bool IsUsePower
        {
            get
            {
                return Phase == Model.Phase.UsePower;
            }
        }

        public bool IsVillain
        {
            get
            {
                return TurnTaker.IsVillain;
            }
        }

        public int? GetPhaseActionCount()
        {
            int? cardCount = PhaseActionCountRoot;
            // When a criteria is present it replaces the root entirely, even if the root is null.
            if(OverrideBaseCountWithNumberOfMatchingCards != null)
            {
                cardCount = TurnTaker.Game.GetAllCards().Where(OverrideBaseCountWithNumberOfMatchingCards.GetExpression()).Count();
            }

            //if there is a base count, calculate the correct number of actions
            if (cardCount != null)
            {
                // Example: root 1, modifiers 1 and used 1 give 1. Three matching cards with no
                // modifiers and used 1 give 2. The result reaches zero or goes below it once used
                // matches or exceeds the total.
                return (int)cardCount + (PhaseActionCountModifiers ?? 0) - (PhaseActionCountUsed ?? 0);
            }

            //if there is no base count, just do the action once
            return null;
            
        }

        /// <summary>
        /// Skips the phase.
        /// </summary>
        public void SkipPhase()
        {
            // Clears every counter, so GetPhaseActionCount then returns null, and marks the phase
            // skipped. CanPerformAction is left unchanged.
            OverrideBaseCountWithNumberOfMatchingCards = null;
            PhaseActionCountRoot = null;
            PhaseActionCountModifiers = null;
            PhaseActionCountUsed = null;
            WasSkipped = true;
        }

        /// <summary>
        /// Resets the phase action properties.
        /// </summary>
        public void ResetPhaseActionProperties()
        {
            // Clears the same counters as SkipPhase, but also clears the skipped flag and allows
            // the action again.
            OverrideBaseCountWithNumberOfMatchingCards = null;
            PhaseActionCountRoot = null;
            PhaseActionCountModifiers = null;
            PhaseActionCountUsed = null;
            WasSkipped = false;
            CanPerformAction = true;
        }

        public override string ToString()
        {
            // Names the turn taker by its deck definition identifier, so TurnTaker and its
            // DeckDefinition must be set.
            return string.Format("[TurnPhase: TurnTaker={0}, Phase={1}, CanPerformAction={2}, PhaseActionCountRoot={3}, OverrideBaseCountWithNumberOfMatchingCards={4}, PhaseActionCountModifiers={5}, PhaseActionCountUsed={6}, WasSkipped={7} ]", TurnTaker.DeckDefinition.Identifier, Phase, CanPerformAction, PhaseActionCountRoot, OverrideBaseCountWithNumberOfMatchingCards, PhaseActionCountModifiers, PhaseActionCountUsed, WasSkipped);
        }

        #endregion Methods
    }
}

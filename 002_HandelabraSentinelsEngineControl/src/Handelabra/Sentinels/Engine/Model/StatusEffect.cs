/*
 * Holds the expiry rules and bookkeeping shared by every kind of status effect. The constructor
 * and the deserialization callback both make sure the five expiry criteria objects exist, so the
 * Until helpers can write into them without null checks. Subclasses override the virtual members
 * to say whether two effects match and how they merge. The base versions decline, and
 * CombineWithStatusEffect only logs a warning.
 */
using System;
using System.Runtime.Serialization;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public abstract class StatusEffect : IDeserializationCallback
    {
        public BeforeOrAfter BeforeOrAfter;

        public StatusEffect()
        {
            ToTurnPhaseExpiryCriteria = new TurnPhaseCriteria();
            FromTurnPhaseExpiryCriteria = new TurnPhaseCriteria();
            CardDestroyedExpiryCriteria = new CardDestroyedExpiryCriteria();
            TargetRemovedExpiryCriteria = new TargetRemovedExpiryCriteria();
            CardMovedExpiryCriteria = new CardMovedExpiryCriteria();
        }

        public string Identifier { get; set; }

        [Obsolete]
        public bool CombineWithSameIdentifier { get; set; }

        public virtual bool CombineWithExistingInstance
        {
            get
            {
                return false;
            }
        }

        public CardDestroyedExpiryCriteria CardDestroyedExpiryCriteria { get; set; }

        public CardMovedExpiryCriteria CardMovedExpiryCriteria { get; set; }

        public Card CardSource { get; set; }

        public TurnPhaseCriteria FromTurnPhaseExpiryCriteria { get; set; }

        public int? NumberOfUses { get; set; }

        public TargetRemovedExpiryCriteria TargetRemovedExpiryCriteria { get; set; }

        public TurnPhaseCriteria ToTurnPhaseExpiryCriteria { get; set; }

        public virtual bool IsSameAs(StatusEffect effect)
        {
            return false;
        }

        /// <summary>
        /// Formatter deserialization does not run the constructor, so any criteria left null by the
        /// stored data are recreated here with defaults.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (ToTurnPhaseExpiryCriteria == null)
            {
                ToTurnPhaseExpiryCriteria = new TurnPhaseCriteria();
            }
            if (FromTurnPhaseExpiryCriteria == null)
            {
                FromTurnPhaseExpiryCriteria = new TurnPhaseCriteria();
            }
            if (CardDestroyedExpiryCriteria == null)
            {
                CardDestroyedExpiryCriteria = new CardDestroyedExpiryCriteria();
            }
            if (TargetRemovedExpiryCriteria == null)
            {
                TargetRemovedExpiryCriteria = new TargetRemovedExpiryCriteria();
            }
            if (CardMovedExpiryCriteria == null)
            {
                CardMovedExpiryCriteria = new CardMovedExpiryCriteria();
            }
        }

        public virtual void CombineWithStatusEffect(StatusEffect se)
        {
            Log.Warning("Empty implementation of CombineWithStatusEffect was called between '" + ToString() + "' and '" + se.ToString() + "'.");
        }

        /// <summary>
        /// Gives "the next " only when NumberOfUses is exactly 1; a null or any other count gives
        /// an empty string.
        /// </summary>
        public string TheNextString()
        {
            if (NumberOfUses.HasValue && NumberOfUses.Value == 1)
            {
                return "the next ";
            }
            return string.Empty;
        }

        /// <summary>
        /// Makes the effect end at the start phase of turnTaker's turn; if that turn taker is
        /// active now, the current round is stored as ExcludeRoundNumber, and otherwise that value
        /// is left as it was.
        /// </summary>
        public void UntilStartOfNextTurn(TurnTaker turnTaker)
        {
            ToTurnPhaseExpiryCriteria.Phase = Phase.Start;
            ToTurnPhaseExpiryCriteria.TurnTaker = turnTaker;
            // ReferenceEquals compares identity, so only the very same TurnTaker object counts as
            // active.
            if (ReferenceEquals(turnTaker.Game.ActiveTurnTaker, turnTaker))
            {
                ToTurnPhaseExpiryCriteria.ExcludeRoundNumber = turnTaker.Game.Round;
            }
        }

        /// <summary>
        /// Same as UntilStartOfNextTurn, but for the end phase.
        /// </summary>
        public void UntilEndOfNextTurn(TurnTaker turnTaker)
        {
            ToTurnPhaseExpiryCriteria.Phase = Phase.End;
            ToTurnPhaseExpiryCriteria.TurnTaker = turnTaker;
            if (ReferenceEquals(turnTaker.Game.ActiveTurnTaker, turnTaker))
            {
                ToTurnPhaseExpiryCriteria.ExcludeRoundNumber = turnTaker.Game.Round;
            }
        }

        /// <summary>
        /// Unlike the other helpers, this writes the From criteria rather than the To criteria.
        /// </summary>
        public void UntilEndOfPhase(TurnTaker turnTaker, Phase phase)
        {
            FromTurnPhaseExpiryCriteria.Phase = phase;
            FromTurnPhaseExpiryCriteria.TurnTaker = turnTaker;
        }

        /// <summary>
        /// The active turn taker is read once, when this is called.
        /// </summary>
        public void UntilThisTurnIsOver(Game game)
        {
            ToTurnPhaseExpiryCriteria.NotTurnTaker = game.ActiveTurnTaker;
        }

        public void UntilCardLeavesPlay(Card card)
        {
            CardMovedExpiryCriteria.Card = card;
            CardMovedExpiryCriteria.FromInPlay = true;
            CardMovedExpiryCriteria.ToOutOfPlay = true;
        }
    }
}

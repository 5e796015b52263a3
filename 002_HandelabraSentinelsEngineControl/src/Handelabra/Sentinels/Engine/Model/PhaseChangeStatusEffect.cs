/*
 * Base status effect tied to turn phases. It keeps separate criteria for the phase being moved to
 * and the phase being moved from, plus an obsolete general criteria that subclasses still read as
 * a fallback.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class PhaseChangeStatusEffect : StatusEffect
    {
        public PhaseChangeStatusEffect()
        {
            // All three criteria are created up front so subclasses can set and read them without
            // null checks.
            TurnPhaseCriteria = new TurnPhaseCriteria();
            ToTurnPhaseCriteria = new TurnPhaseCriteria();
            FromTurnPhaseCriteria = new TurnPhaseCriteria();
        }

        [Obsolete]
        public TurnPhaseCriteria TurnPhaseCriteria { get; private set; }

        public TurnPhaseCriteria ToTurnPhaseCriteria { get; private set; }

        public TurnPhaseCriteria FromTurnPhaseCriteria { get; private set; }
    }
}

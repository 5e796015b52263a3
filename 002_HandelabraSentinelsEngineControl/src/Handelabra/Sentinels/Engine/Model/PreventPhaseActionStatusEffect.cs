/*
 * Phase-change status effect whose description names the phase of a turn taker's turn that is
 * skipped.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class PreventPhaseActionStatusEffect : PhaseChangeStatusEffect
    {
        public PreventPhaseActionStatusEffect()
        {
        }

        public override string ToString()
        {
            // The turn taker may come from ToTurnPhaseCriteria or from the obsolete
            // TurnPhaseCriteria. ToTurnPhaseCriteria wins when both are set, and the phase uses
            // the same fallback.
            if (ToTurnPhaseCriteria.TurnTaker != null || TurnPhaseCriteria.TurnTaker != null)
            {
                TurnTaker turnTaker = ToTurnPhaseCriteria.TurnTaker ?? TurnPhaseCriteria.TurnTaker;
                Phase? phase = ToTurnPhaseCriteria.Phase ?? TurnPhaseCriteria.Phase;
                string phaseString = string.Empty;
                // A null phase, or one not listed here, leaves phaseString empty, so the text
                // reads with an empty phase name.
                switch (phase)
                {
                    case Phase.Start:
                        phaseString = "Start of Turn";
                        break;
                    case Phase.PlayCard:
                        phaseString = "Play Card";
                        break;
                    case Phase.UsePower:
                        phaseString = "Use Power";
                        break;
                    case Phase.DrawCard:
                        phaseString = "Draw Card";
                        break;
                    case Phase.End:
                        phaseString = "End of Turn";
                        break;
                }
                return string.Format("Skip " + turnTaker.Name + "'s " + phaseString + " phase.");
            }
            // Returns null, not an empty string, when neither criteria names a turn taker.
            return null;
        }
    }
}

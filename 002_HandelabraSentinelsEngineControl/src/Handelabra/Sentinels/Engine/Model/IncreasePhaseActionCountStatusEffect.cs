/*
 * Phase-change status effect that grants Amount extra actions in the phase named by
 * ToTurnPhaseCriteria, with a description for players.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class IncreasePhaseActionCountStatusEffect : PhaseChangeStatusEffect
    {
        public IncreasePhaseActionCountStatusEffect(int amount)
        {
            Amount = amount;
        }

        public int Amount { get; private set; }

        public override string ToString()
        {
            // Generic fallback text, kept for phases that have no special case below.
            string result = string.Format("Increased permitted actions of {0} by {1}.", ToTurnPhaseCriteria, Amount);
            switch (ToTurnPhaseCriteria.Phase)
            {
                case Phase.PlayCard:
                    // For the play, power and draw phases, the text names the turn taker and says
                    // "an extra" without including Amount.
                    result = ToTurnPhaseCriteria.TurnTaker.Name + " may play an extra card this turn.";
                    break;
                case Phase.UsePower:
                    result = ToTurnPhaseCriteria.TurnTaker.Name + " may use an extra power this turn.";
                    break;
                case Phase.DrawCard:
                    result = ToTurnPhaseCriteria.TurnTaker.Name + " may draw an extra card this turn.";
                    break;
            }
            return result;
        }
    }
}

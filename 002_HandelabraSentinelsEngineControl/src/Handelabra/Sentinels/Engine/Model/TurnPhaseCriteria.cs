/*
 * Serializable filter over turn phases that matches on phase, on whose turn it is, or on whose
 * turn it isn't. Its ToString joins the turn taker's name and the phase with slashes.
 */
using System;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class TurnPhaseCriteria : ICriteria<TurnPhase>
    {
        public TurnPhaseCriteria()
        {
        }

        public int? ExcludeRoundNumber { get; set; }

        public bool HasCriteria
        {
            get
            {
                return this.Phase != null || this.TurnTaker != null || this.NotTurnTaker != null;
            }
        }
        public Phase? Phase { get; set; }
        public int? RoundNumber { get; set; }
        public TurnTaker TurnTaker { get; set; }
        public TurnTaker NotTurnTaker { get; set; }

        public Func<TurnPhase, bool> GetExpression()
        {
            return turnPhase =>
            {
                // Unlike CardCriteria, a criteria with none of these filters set matches no turn
                // phase at all.
                if (HasCriteria)
                {
                    bool result = true;
                    if (this.Phase != null)
                    {
                        // Example: Phase = UsePower with TurnTaker set matches only that turn
                        // taker's use-power phase.
                        result &= (turnPhase.Phase == this.Phase);
                    }
                    if (this.TurnTaker != null)
                    {
                        result &= (turnPhase.TurnTaker == this.TurnTaker);
                    }
                    if (this.NotTurnTaker != null)
                    {
                        // NotTurnTaker excludes every phase belonging to that one turn taker's
                        // turns.
                        result &= (turnPhase.TurnTaker != this.NotTurnTaker);
                    }
                    return result;
                }
                return false;
            };
        }

        public override string ToString()
        {
            // The name is added before the phase. With neither set, the list stays empty.
            List<string> strings = new List<string>();
            if (this.TurnTaker != null)
            {
                strings.Add(this.TurnTaker.Name);
            }
            if (this.Phase != null)
            {
                strings.Add(this.Phase.ToString());
            }
            return strings.ToRecursiveString("/");
        }
    }
}

/*
 * Defines a game action that lowers the action count of one turn phase by a given amount. When the
 * action succeeds, it changes the phase's modifier and logs the change, and the second constructor
 * also records which card caused it.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class ReducePhaseActionCountAction : GameAction
    {
        public ReducePhaseActionCountAction(GameController gameController, TurnPhase turnPhase, int amount) : base(gameController)
        {
            this.TurnPhase = turnPhase;
            this.AmountToReduce = amount;
        }

        public ReducePhaseActionCountAction(CardSource cardSource, TurnPhase turnPhase, int amount) : this(cardSource.GameController, turnPhase, amount)
        {
            this.CardSource = cardSource;
        }

        public int AmountToReduce { get; set; }

        public TurnPhase TurnPhase { get; set; }

        protected override IEnumerator DoActionOnSuccess()
        {
            TurnPhase turnPhase = this.TurnPhase;
            // Subtracts from the modifier total, so a modifier of 0 reduced by 1 becomes -1; a
            // negative amount raises the count instead.
            turnPhase.PhaseActionCountModifiers -= AmountToReduce;
            Log.Debug(LogName.ResolvedAction, string.Format("{0} reduced the action count of {1} by {2}.", (object)this.SourceString, (object)this.TurnPhase.Phase, (object)this.AmountToReduce));
            yield return null;
        }
    }
}

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine
{
    /// <summary>
    /// Ends the active turn by jumping to its final phase and using up the current phase's actions.
    /// </summary>
    public class ImmediatelyEndTurnAction : GameAction
    {
        public ImmediatelyEndTurnAction(GameController gameController) : base(gameController)
        {

        }

        public ImmediatelyEndTurnAction(CardSource cardSource) : this(cardSource.GameController)
        {

        }

        public override string ToString()
        {
            return string.Format("[ImmediatelyEndTurnAction: Source={0}]", (object)this.SourceString);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            TurnTaker turnTaker = GameController.ActiveTurnTaker;
            // The turn's last phase is set as the next phase, so any phases in between are
            // skipped.
            TurnPhase turnPhase = turnTaker.TurnPhases.Last();
            GameController.Game.OverrideNextTurnPhase = turnPhase;
            // Setting the current phase's action count to 0 makes it end right away, and the
            // override then takes effect.
            IEnumerator e = GameController.SetPhaseActionCount(GameController.ActiveTurnPhase, 0, CardSource);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }
            yield return null;
        }
    }
}

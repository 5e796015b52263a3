/*
 * Moves the game's active turn phase from FromPhase to ToPhase as a game action. Both constructors
 * record the two phases, and the CardSource overload also records the card behind the change. On
 * success the next-phase override is cleared, ToPhase becomes active and the change is logged.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// The game moves from one turn phase to another. Start and end of turn effects are triggers
    /// on this action.
    /// </summary>
    public class PhaseChangeAction : GameAction
    {
        public PhaseChangeAction(GameController gameController, TurnPhase fromPhase, TurnPhase toPhase)
            : base(gameController)
        {
            this.FromPhase = fromPhase;
            this.ToPhase = toPhase;
        }

        public PhaseChangeAction(CardSource cardSource, TurnPhase fromPhase, TurnPhase toPhase)
            : this(cardSource.GameController, fromPhase, toPhase)
        {
            // The chained constructor sets only the phases, so this overload stores the card
            // source afterwards.
            this.CardSource = cardSource;
        }

        public TurnPhase FromPhase { get; private set; }

        public TurnPhase ToPhase { get; private set; }

        public override string ToString()
        {
            return string.Format("[PhaseChangeAction: FromPhase={0}, ToPhase={1}]", FromPhase, ToPhase);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // The pending override is cleared before the phase is set, so it does not carry into
            // the phase change after this one.
            GameController.Game.OverrideNextTurnPhase = null;
            GameController.Game.SetActiveTurnPhase(ToPhase);
            Log.Debug(LogName.ResolvedAction, "Entering " + ToPhase.FriendlyPhaseName);
            yield return null;
        }
    }
}

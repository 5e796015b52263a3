using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	/// <summary>
	/// Setting a turn phase's action count to zero, so the phase's action does not happen; kept
	/// as its own kind so the view can announce the skipped phase.
	/// </summary>
	public class PreventPhaseAction : SetPhaseActionCountAction
	{
		public PreventPhaseAction(GameController gameController, TurnPhase turnPhase)
			: base(gameController, turnPhase, 0)
		{
		}

		public PreventPhaseAction(CardSource cardSource, TurnPhase turnPhase)
			: base(cardSource, turnPhase, 0)
		{
		}
	}
}

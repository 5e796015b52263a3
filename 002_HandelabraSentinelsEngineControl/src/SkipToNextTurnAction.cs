using System.Collections;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Random = System.Random;


namespace Handelabra.Sentinels.Engine.Controller
{

    public class SkipToNextTurnAction : GameAction
    {

        public SkipToNextTurnAction(GameController gameController)
                : base(gameController)
        {
        }

        public SkipToNextTurnAction(CardSource cardSource)
            : this(cardSource.GameController)
        {
        }

		public override string ToString() {
			return string.Format("[SkipToNextTurnAction: Source={0}]", SourceString);
		}

        protected override IEnumerator DoActionOnSuccess()
        {
            Model.TurnTaker nextTurnTaker = GameController.Game.FindNextTurnTaker();
            TurnPhase firstPhase = (from p in nextTurnTaker.TurnPhases select p).First();

            GameController.Game.OverrideNextTurnPhase = firstPhase;
			yield return null;
        }

    }

}

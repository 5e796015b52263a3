/*
 * Adds to an incremental achievement's progress as a game action. The constructor stores the
 * achievement's controller and the amount, and DoActionOnSuccess adds that amount to the
 * achievement's Progress.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller.Achievements;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Game action that adds to an incremental achievement's progress.
    /// </summary>
    public class IncrementAchievementAction : GameAction
    {
        public IncrementAchievementAction(GameController gameController, IncrementalAchievementController achievementController, int amount)
            : base(gameController)
        {
            this.AchievementController = achievementController;
            this.Amount = amount;
        }

        public IncrementalAchievementController AchievementController { get; private set; }

        public int Amount { get; private set; }

        public override string ToString()
        {
            return string.Format("[IncrementAchievementAction: Achievement={0}, Amount={1}]", AchievementController.Achievement.Identifier, Amount);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // Progress grows by Amount with no cap or check here: an Amount of 3 on a Progress of
            // 5 leaves 8, and a negative Amount lowers it.
            AchievementController.Achievement.Progress += Amount;
            // The addition runs on the first MoveNext of the returned enumerator, not when the
            // method is called.
            yield return null;
        }
    }
}

using System.Collections;
using Handelabra.Sentinels.Engine.Controller.Achievements;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Game action that unlocks an achievement, so the unlock passes through the normal action
    /// pipeline and the host hears of it.
    /// </summary>
    public class UnlockAchievementAction : GameAction
    {
        public UnlockAchievementAction(GameController gameController, AchievementController achievementController)
            : base(gameController)
        {
            this.AchievementController = achievementController;
        }

        public AchievementController AchievementController { get; private set; }

        public override string ToString()
        {
            return string.Format("[UnlockAchievementAction: Achievement={0}]", AchievementController.Achievement.Identifier);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            AchievementController.Achievement.IsUnlocked = true;
            Log.Debug(LogName.ResolvedAction, "You just unlocked the achievement: " + AchievementController.Achievement.Identifier + "!");
            yield return null;
        }
    }
}

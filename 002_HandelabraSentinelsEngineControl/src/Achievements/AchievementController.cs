using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Achievements
{
	/// <summary>
	/// Monitors the game for when an achievement goal is satisfied.
	/// </summary>
	public abstract class AchievementController : AchievementControllerBase
	{
		/// <summary>
		/// Returns whether the achievement is unlocked after this action.
		/// </summary>
		public abstract bool CheckForUnlock(GameAction gameAction);

		public AchievementController(GameController gameController, Achievement achievement) : base(gameController, achievement)
		{
		}
	}
}

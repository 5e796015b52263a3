using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Achievements
{
	/// <summary>
	/// Achievements that trigger when a value has incremented n times.
	/// </summary>
	public abstract class IncrementalAchievementController : AchievementControllerBase
	{
		/// <summary>
		/// Returns the amount to add for this action, or null when the action does not count.
		/// </summary>
		public abstract int? CheckForIncrement(GameAction gameAction);

		public IncrementalAchievementController(GameController gameController, Achievement achievement) : base(gameController, achievement)
		{
		}
	}
}

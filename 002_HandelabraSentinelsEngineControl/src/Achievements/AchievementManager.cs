using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.Achievements
{
	/// <summary>
	/// Keeps the controllers for the achievements the host hands in, and tests them against game
	/// actions. Controllers are found by naming convention, as PromoCardManager finds its own.
	/// </summary>
	public class AchievementManager
	{
		private List<AchievementControllerBase> _controllers = new List<AchievementControllerBase>();
		private GameController _gameController;

		public AchievementManager(GameController gameController)
		{
			_gameController = gameController;
		}

		public void LoadAchievementControllers(IEnumerable<Achievement> achievements)
		{
			foreach (Achievement achievement in achievements)
			{
				string typeString = string.Format("Handelabra.Sentinels.Engine.Controller.Achievements.{0}AchievementController", achievement.Identifier);
				Type controllerType = Type.GetType(typeString);
				if (controllerType != null)
				{
					_controllers.Add((AchievementControllerBase)Activator.CreateInstance(controllerType, new object[] { _gameController, achievement }));
				}
				else
				{
					Log.Error("Achievement Manager: no controller named " + typeString);
				}
			}
		}

		/// <summary>
		/// The achievements still locked that this action unlocks.
		/// </summary>
		public IEnumerable<AchievementController> CheckForAchievements(GameAction action)
		{
			return _controllers.OfType<AchievementController>().Where(c => !c.Achievement.IsUnlocked && c.IsAchievable() && c.CheckForUnlock(action)).ToList();
		}

		/// <summary>
		/// The incremental achievements still locked that this action counts for, with the amount.
		/// </summary>
		public Dictionary<IncrementalAchievementController, int> CheckForIncrementedAchievements(GameAction action)
		{
			Dictionary<IncrementalAchievementController, int> result = new Dictionary<IncrementalAchievementController, int>();
			foreach (IncrementalAchievementController controller in _controllers.OfType<IncrementalAchievementController>().Where(c => !c.Achievement.IsUnlocked && c.IsAchievable()))
			{
				int? amount = controller.CheckForIncrement(action);
				if (amount.HasValue)
				{
					result[controller] = amount.Value;
				}
			}
			return result;
		}
	}
}

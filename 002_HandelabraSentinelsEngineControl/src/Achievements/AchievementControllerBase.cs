using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Achievements
{
	/// <summary>
	/// What every achievement controller shares: the game it watches and the achievement it tracks.
	/// </summary>
	public abstract class AchievementControllerBase
	{
		public AchievementControllerBase(GameController gameController, Achievement achievement)
		{
			GameController = gameController;
			Achievement = achievement;
		}

		public GameController GameController { get; private set; }

		public Achievement Achievement { get; private set; }

		public bool HasBeenUnlocked { get; set; }

		public Journal Journal
		{
			get { return GameController.Game.Journal; }
		}

		/// <summary>
		/// Whether the achievement can be reached in this game at all.
		/// </summary>
		public virtual bool IsAchievable()
		{
			return true;
		}
	}
}

namespace Handelabra.Sentinels.Engine.Controller.Achievements
{
	/// <summary>
	/// A player's achievement as the host keeps it: its identifier names its controller
	/// ("&lt;Identifier&gt;AchievementController"), and the game updates whether it is unlocked and,
	/// for incremental achievements, how far it has come.
	/// </summary>
	public class Achievement
	{
		public Achievement(string identifier, bool isUnlocked = false, int progress = 0)
		{
			Identifier = identifier;
			IsUnlocked = isUnlocked;
			Progress = progress;
		}

		public string Identifier { get; private set; }

		public bool IsUnlocked { get; set; }

		public int Progress { get; set; }
	}
}

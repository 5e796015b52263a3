/*
 * Counts card plays toward an incremental achievement: every PlayCardAction adds one, and any
 * other action returns null.
 */
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Achievements
{
	public class PlayOneHundredCardsAchievementController : IncrementalAchievementController
	{
		public PlayOneHundredCardsAchievementController(GameController gameController, Achievement achievement) : base(gameController, achievement)
		{
		}

		public override bool IsAchievable()
		{
			return true;
		}

		public override int? CheckForIncrement(GameAction gameAction)
		{
			// No other condition applies, so hero, villain and environment plays each count.
			if (gameAction is PlayCardAction)
			{
				return 1;
			}
			return null;
		}
	}
}

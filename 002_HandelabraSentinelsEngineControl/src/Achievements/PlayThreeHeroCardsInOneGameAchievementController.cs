/*
 * Unlocks an achievement once the game journal holds at least three play-card entries whose played
 * card is a hero card.
 */
using System;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Achievements
{
	public class PlayThreeHeroCardsInOneGameAchievementController : AchievementController
	{
		public PlayThreeHeroCardsInOneGameAchievementController(GameController gameController, Achievement achievement) : base(gameController, achievement)
		{
		}

		public override bool IsAchievable()
		{
			return true;
		}

		public override bool CheckForUnlock(GameAction gameAction)
		{
			if (gameAction is PlayCardAction)
			{
				// The whole journal is recounted on each play, so plays from earlier in the game
				// count. Once HasBeenUnlocked is set it stays true.
				int count = (Journal.PlayCardEntries().Where((p) => p.CardPlayed.IsHero)).Count();
				if (count >= 3)
				{
					HasBeenUnlocked = true;
				}
			}

			return HasBeenUnlocked;
		}
	}
}

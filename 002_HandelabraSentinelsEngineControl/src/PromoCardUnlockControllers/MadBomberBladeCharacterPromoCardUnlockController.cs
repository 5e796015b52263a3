/*
 * Unlocks MadBomberBladeCharacter when CitizenBlood, CitizenSweat and CitizenTears have all been
 * destroyed within one round, checked after each destroy action.
 */
using System.Linq;

using Handelabra.Sentinels.Engine.Controller;

using Handelabra.Sentinels.Engine.Model;



namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers



{
	public class MadBomberBladeCharacterPromoCardUnlockController : PromoCardUnlockController

	{

		public MadBomberBladeCharacterPromoCardUnlockController(GameController gameController)

			:base(gameController, "BaronBlade", "MadBomberBladeCharacter")

		{

		}



		public override bool IsUnlockPossibleThisGame()

		{

			// Requires a past defeat of BaronBladeCharacter and CitizenDawn in this game, using
			// the base-class helpers.
			bool notPossible = HasVillainEverBeenDefeated("BaronBladeCharacter");

			notPossible &= IsInGame("CitizenDawn");

			return notPossible;

		}



		public override bool CheckForUnlock(GameAction action)

		{

			if(action is DestroyCardAction)

			{

				var destroyed = GameController.Game.Journal.DestroyCardEntriesThisRound();

				var destroyedCards = destroyed.Select(e => e.Card);

				// Each identifier only has to appear somewhere in this round's destroys, in any
				// order, so whichever destroy completes the trio triggers the unlock.
				if(destroyedCards.Any(e => e.Identifier == "CitizenBlood"))

				{

					if(destroyedCards.Any(e => e.Identifier == "CitizenSweat"))

					{

						if(destroyedCards.Any(e => e.Identifier == "CitizenTears"))

						{

							IsUnlocked = true;

						}

					}

				}

			}

			return IsUnlocked;

		}

	}

}

/*
 * Unlocks RookCityWraithCharacter when The Wraith uses the InfraredEyepiece power at least twice
 * in one turn, checked after each power use.
 */
using System.Linq;

using Handelabra.Sentinels.Engine.Controller;

using Handelabra.Sentinels.Engine.Model;



namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers



{
	public class RookCityWraithCharacterPromoCardUnlockController : PromoCardUnlockController

	{

		public RookCityWraithCharacterPromoCardUnlockController(GameController gameController)

			:base(gameController, "TheWraith", "RookCityWraithCharacter")

		{

		}



		public override bool IsUnlockPossibleThisGame()

		{

			return GameController.IsTurnTakerInGame("TheWraith");

		}



		public override bool CheckForUnlock(GameAction action)

		{

			// Compares the deck definition identifier of the power's owner, so only power uses
			// from TheWraith's deck start the journal scan.
			if(action is UsePowerAction && (action as UsePowerAction).Power.TurnTakerController.TurnTaker.DeckDefinition.Identifier == TurnTakerIdentifier)

			{

				// Per-turn journal: uses on separate turns never add up, while a second use in the
				// same turn brings the count to 2.
				var power = GameController.Game.Journal.UsePowerEntriesThisTurn();

				power = power.Where(e => e.CardWithPower.Identifier == "InfraredEyepiece");

				if(power.Count() >= 2)

				{

					Log.Debug(LogName.PromoCards, "The Wraith used the power of Infrared Eyepiece twice in the same turn.");

					IsUnlocked = true;

				}

			}

			return IsUnlocked;

		}

	}

}

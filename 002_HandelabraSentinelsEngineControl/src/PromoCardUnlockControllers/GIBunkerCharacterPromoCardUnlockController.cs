/*
 * Unlocks GIBunkerCharacter once Bunker has played three distinct mode cards over the game,
 * rechecked whenever Bunker's controller plays a card.
 */
using System.Collections;

using System.Collections.Generic;

using System.Linq;

using Handelabra.Sentinels.Engine.Controller;

using Handelabra.Sentinels.Engine.Model;



namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers



{

	public class GIBunkerCharacterPromoCardUnlockController : PromoCardUnlockController

	{

		public GIBunkerCharacterPromoCardUnlockController(GameController gameController)

			:base(gameController, "Bunker", "GIBunkerCharacter")

		{

		}



		public override bool IsUnlockPossibleThisGame()

		{

			// Possible whenever the Bunker turn taker is present.
			return GameController.IsTurnTakerInGame(TurnTakerIdentifier);

		}



		public override bool CheckForUnlock(GameAction action)

		{

			if(action is PlayCardAction && (action as PlayCardAction).TurnTakerController.Name == "Bunker")

			{

				// Reads the whole-game play journal rather than one round, so modes played on
				// different turns all count toward the total.
				var playCards = GameController.Game.Journal.PlayCardEntries().Where(e => e.CardPlayed.Owner.Identifier == "Bunker");

				playCards = playCards.Where(e => e.CardPlayed.IsMode);



				IEnumerable<string> identifiers = playCards.Select(e => e.CardPlayed.Identifier).Distinct();



				// Counts distinct identifiers, so replaying one mode adds nothing; with modes A,
				// B, A, C the set is {A, B, C}, giving 3 and unlocking.
				if(identifiers.Count() == 3)

				{

					Log.Debug(LogName.PromoCards, "Bunker has used all 3 mode cards this game.");

					IsUnlocked = true;

				}

			}

			return IsUnlocked;

		}

	}

}

/*
 * Unlocks TheSuperScientificTachyonCharacter when at least five Burst cards move into Tachyon's
 * trash in one turn, checked whenever a Burst card moves.
 */
using System.Linq;

using Handelabra.Sentinels.Engine.Controller;

using Handelabra.Sentinels.Engine.Model;



namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers



{
	public class TheSuperScientificTachyonCharacterPromoCardUnlockController : PromoCardUnlockController

	{

		public TheSuperScientificTachyonCharacterPromoCardUnlockController(GameController gameController)

			:base(gameController, "Tachyon", "TheSuperScientificTachyonCharacter")

		{

		}



		public override bool IsUnlockPossibleThisGame()

		{

			return GameController.IsTurnTakerInGame(TurnTakerIdentifier);

		}



		public override bool CheckForUnlock(GameAction action)

		{

			if(action is MoveCardAction && (action as MoveCardAction).CardToMove.IsBurst)

			{

				// Looked up at each check; without Tachyon's controller nothing is counted.
				TurnTakerController tachyon = GameController.FindTurnTakerController(TurnTakerIdentifier);

				if(tachyon != null)

				{

					var destroy = GameController.Game.Journal.MoveCardEntriesThisTurn();

					// Counts journal entries, not cards, so a Burst card sent to this trash twice
					// in a turn counts twice; moves to other locations are dropped.
					destroy = destroy.Where(e => e.Card.IsBurst && e.ToLocation == tachyon.TurnTaker.Trash);

					if(destroy.Count() >= 5)

					{

						IsUnlocked = true;

					}

				}

			}

			return IsUnlocked;

		}

	}

}

/*
 * Decides whether the CosmicOmnitronCharacter promo is unlocked: a setup check for the game, then
 * a rescan of this round's destroy journal after every card move.
 */
using System.Linq;

using Handelabra.Sentinels.Engine.Controller;

using Handelabra.Sentinels.Engine.Model;



namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers



{
	public class CosmicOmnitronCharacterPromoCardUnlockController : PromoCardUnlockController

	{

		public CosmicOmnitronCharacterPromoCardUnlockController(GameController gameController)

			:base(gameController, "Omnitron", "CosmicOmnitronCharacter")

		{

		}



		public override bool IsUnlockPossibleThisGame()

		{

			// True only when OmnitronCharacter has been defeated in some past game and
			// GrandWarlordVoss is a turn taker in this one, since &= needs both.
			bool notPossible = GameController.HasVillainEverBeenDefeated("OmnitronCharacter");

			notPossible &= GameController.IsTurnTakerInGame("GrandWarlordVoss");

			return notPossible;

		}



		public override bool CheckForUnlock(GameAction action)

		{

			if(action is MoveCardAction)

			{

				var destroyed = GameController.Game.Journal.DestroyCardEntriesThisRound();

				// Distinct collapses repeated entries for the same card object, so one TcfStalwart
				// plus one TcfConqueror, or two separate copies of either, reach the count of 2.
				var destroyedCards = destroyed.Where(e => e.Card.Identifier == "TcfStalwart" || e.Card.Identifier == "TcfConqueror").Select(e => e.Card).Distinct();

				if(destroyedCards.Count() >= 2)

				{

					IsUnlocked = true;

				}

			}

			// IsUnlocked is never cleared here, so once set it stays true for every later call.
			return IsUnlocked;

		}

	}

}

/*
 * Unlocks YoungLegacyCharacter when Legacy's character card flips right after Baron Blade's
 * character card dealt it the latest positive damage, in a game whose environment is
 * WagnerMarsBase.
 */
using Handelabra.Sentinels.Engine.Controller;

using Handelabra.Sentinels.Engine.Model;



namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers



{
	public class YoungLegacyCharacterPromoCardUnlockController : PromoCardUnlockController

	{

		private TurnTakerController _legacy;

		private TurnTakerController _baron;

		private TurnTakerController _mars;



		public YoungLegacyCharacterPromoCardUnlockController(GameController gameController)

			:base(gameController, "Legacy", "YoungLegacyCharacter")

		{

			// Cached once at construction; if any of the three lookups is null, CheckForUnlock
			// never unlocks.
			_legacy = GameController.FindTurnTakerController(TurnTakerIdentifier);

			_baron = GameController.FindTurnTakerController("BaronBlade");

			_mars = GameController.FindTurnTakerController("WagnerMarsBase");

		}



		public override bool IsUnlockPossibleThisGame()

		{

			bool notPossible = GameController.IsTurnTakerInGame(TurnTakerIdentifier);

			notPossible &= IsInGame("BaronBlade", "BaronBladeCharacter");



			// Without an environment controller the unlock is impossible; otherwise the
			// environment's identifier must be WagnerMarsBase.
			if(GameController.FindEnvironmentTurnTakerController() != null)

			{

				notPossible &= GameController.FindEnvironmentTurnTakerController().TurnTaker.Identifier == "WagnerMarsBase";

			}

			else

			{

				notPossible = false;

			}



			return notPossible;

		}



		public override bool CheckForUnlock(GameAction action)

		{

			if(action is FlipCardAction &&

				_legacy != null && _baron != null && _mars != null &&

				(action as FlipCardAction).CardToFlip.Card == _legacy.CharacterCard)

			{

				// Entries with zero damage are skipped, so a later zero-damage hit cannot hide
				// Baron Blade's blow; the found entry must have Baron as source and Legacy as
				// target.
				var damageEntry = GameController.Game.Journal.MostRecentDealDamageEntry(e => e.Amount > 0);



				if(damageEntry != null && damageEntry.SourceCard == _baron.CharacterCard && damageEntry.TargetCard == _legacy.CharacterCard)

				{

					IsUnlocked = true;

				}

			}

			return IsUnlocked;

		}

	}

}

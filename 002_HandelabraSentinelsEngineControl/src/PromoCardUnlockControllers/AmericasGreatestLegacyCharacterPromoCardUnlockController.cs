using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers
{
    /// <summary>
    /// Unlock conditions:
    /// Legacy is not in the game.
    /// Ambuscade and Silver Gulch 1883 are both in the game.
    /// Defeat Ambuscade.
    /// No heroes at the end of the game have more than 9 HP.
    /// Heroes do not have to all be in Silver Gulch, and Ambuscade's HP does not matter.
    /// </summary>
    public class AmericasGreatestLegacyCharacterPromoCardUnlockController : PromoCardUnlockController
    {
        public AmericasGreatestLegacyCharacterPromoCardUnlockController(GameController gameController)
            : base(gameController, "Legacy", "AmericasGreatestLegacyCharacter")
        {

        }

        /// <summary>
        /// When Legacy is present, this never reports the unlock as possible, even if the other
        /// cards are in the game.
        /// </summary>
        public override bool IsUnlockPossibleThisGame()
        {
            return AreInGame(new string[] {"Ambuscade", "SilverGulch1883"}) && !IsInGame("Legacy");
        }

        public override bool CheckForUnlock(GameAction action)
        {
            // Only a winning game over counts. Ambuscade's own HP is never checked.
            if (action is GameOverAction && (action as GameOverAction).ResultIsVictory)
            {
                // Heroes whose character card has no HP value are skipped. If no hero has HP, All
                // returns true, so the unlock still fires.
                if (GameController.AllHeroes.Select(htt => htt.CharacterCard).Where(c => c.HitPoints.HasValue).All(c => c.HitPoints.Value <= 9))
                {
                    Log.Debug("Ambuscade has been defeated in Silver Gulch with heroes other than Legacy, and none of them have greater than 9 HP.");
                    // The flag is never reset here, so once it is set, later calls keep returning
                    // true.
                    IsUnlocked = true;
                }
            }

            return IsUnlocked;
        }
    }
}

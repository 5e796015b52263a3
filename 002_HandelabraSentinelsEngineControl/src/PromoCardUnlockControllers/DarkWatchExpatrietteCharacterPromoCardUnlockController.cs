using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers
{
    /// <summary>
    /// Unlock Conditions:
    /// "BaronBlade", "Expatriette", and "RookCity" are in the game.
    /// The game is won on a turn in which Unload was played.
    /// During that turn Expatriette uses at least 3 gun powers.
    /// During that turn Baron Blade is dealt damage caused by guns at least 3 times.
    /// The last instance of damage dealt to Baron Blade must have been caused by a gun.
    /// </summary>
    public class DarkWatchExpatrietteCharacterPromoCardUnlockController : PromoCardUnlockController
    {
        public DarkWatchExpatrietteCharacterPromoCardUnlockController(GameController gameController)
            : base(gameController, "Expatriette", "DarkWatchExpatrietteCharacter")
        { }

        public override bool IsUnlockPossibleThisGame()
        {
            return AreInGame(new string[] { "BaronBlade", "Expatriette", "RookCity" }, new Dictionary<string, string>() { { "BaronBlade", "BaronBladeCharacter" } });
        }

        public override bool CheckForUnlock(GameAction action)
        {
            //If the game being won
            if (action is GameOverAction && (action as GameOverAction).ResultIsVictory)
            {
                //And Unload was played this turn
                if (WasPlayedThisTurn("Unload"))
                {
                    //And Expatriette used 3 gun powers this turn
                    if (GetUsePowerEntriesThisTurn().Where(e => e.CardWithPower.Owner.Name == "Expatriette" && e.CardWithPower.IsGun).Count() >= 3)
                    {
                        //And Baron Blade took 3 instances of damage from gun effects this turn
                        if (GetDealDamageEntriesThisTurn().Where(e => e.TargetCard.Identifier == "BaronBladeCharacter" && e.CardThatCausedDamageToOccur.IsGun).Count() >= 3)
                        {
                            //and the most recent dealt damage was by a gun effect
                            if (Journal.MostRecentDealDamageEntry(e => e.TargetCard.Identifier == "BaronBladeCharacter").CardThatCausedDamageToOccur.IsGun)
                            {
                                //The promo card is unlocked.
                                IsUnlocked = true;
                            }
                        }
                    }
                }
            }

            return IsUnlocked;
        }
    }
}

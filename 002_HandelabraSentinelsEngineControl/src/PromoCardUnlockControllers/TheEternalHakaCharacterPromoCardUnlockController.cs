/*
 * Decides whether the TheEternalHakaCharacter promo for Haka can be unlocked in a game, and
 * whether it has been. IsUnlockPossibleThisGame checks a stored view flag and the cards in the
 * game. CheckForUnlock runs on each game action and acts only on a winning game-over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers
{
    public class TheEternalHakaCharacterPromoCardUnlockController : PromoCardUnlockController
    {
        public TheEternalHakaCharacterPromoCardUnlockController(GameController gameController) : base(gameController, "Haka", "TheEternalHakaCharacter")
        {
        }

        public override bool IsUnlockPossibleThisGame()
        {
            // The view key is "HakaCharacter" followed by the string form of WasLastHeroStanding.
            // A false flag rules out the unlock before the deck check runs.
            if (this.GetBooleanFromView("HakaCharacter" + Controller.GameController.WasLastHeroStanding))
            {
                return this.AreInGame(new string[]
                {
                "TheFinalWasteland",
                "Haka"
                }, new Dictionary<string, string>
                {
                    {"Haka", "HakaCharacter"}
                });
            }
            return false;
        }

        public override bool CheckForUnlock(GameAction action)
        {
            if (action is GameOverAction && (action as GameOverAction).ResultIsVictory && this.IsOnlyNonIncapacitatedHero("Haka", "HakaCharacter"))
            {
                IEnumerable<PlayCardJournalEntry> playCardEntries = this.Journal.PlayCardEntries().Where((PlayCardJournalEntry e) => e.CardPlayed.Owner.Identifier == "Haka" && e.CardPlayed.Identifier.Contains("HakaOf"));
                int distinctCardIdentifiers = playCardEntries.Select((PlayCardJournalEntry e) => e.CardPlayed.Identifier).Distinct().Count();

                // Exactly three distinct HakaOf identifiers are needed, and repeat plays of one
                // card count once. Two plays of one card plus one play of another give 2, so that
                // game does not unlock.
                if (distinctCardIdentifiers == 3)
                {
                    this.IsUnlocked = true;
                }
            }

            return this.IsUnlocked;
        }
    }
}

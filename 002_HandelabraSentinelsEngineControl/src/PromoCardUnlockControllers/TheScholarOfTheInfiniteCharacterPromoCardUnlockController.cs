/*
 * Tracks the TheScholarOfTheInfiniteCharacter promo. The unlock is possible only when TheScholar
 * plays as TheScholarCharacter against GloomWeaver (as GloomWeaverCharacter) or Apostate. It is
 * earned by a victory in which TheScholar ends incapacitated.
 */
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers
{
    public class TheScholarOfTheInfiniteCharacterPromoCardUnlockController : PromoCardUnlockController
    {
        public TheScholarOfTheInfiniteCharacterPromoCardUnlockController(GameController gameController) : base(gameController, "TheScholar", "TheScholarOfTheInfiniteCharacter")
        {
        }

        public override bool IsUnlockPossibleThisGame()
        {
            return (IsInGame("GloomWeaver", "GloomWeaverCharacter") || IsInGame("Apostate")) && IsInGame("TheScholar", "TheScholarCharacter");
        }

        public override bool CheckForUnlock(GameAction action)
        {
            if(action is GameOverAction && (action as GameOverAction).ResultIsVictory && IsIncapacitated("TheScholar"))
            {
                // Sums the HP that hero targets gained from cards TheScholar owns, skipping
                // entries with no source card before Owner is read. For example, gains of 12 and 8
                // total 20, which meets the threshold.
                int x = this.Journal.GainHPEntries().Where((GainHPJournalEntry e) => e.SourceCard != null && e.SourceCard.Owner.Identifier == "TheScholar" && e.TargetCard.IsHero).Select((GainHPJournalEntry e) => e.Amount).Sum();
                if (x >= 20)
                {
                    this.IsUnlocked = true;
                }
            }

            return this.IsUnlocked;
        }
    }
}

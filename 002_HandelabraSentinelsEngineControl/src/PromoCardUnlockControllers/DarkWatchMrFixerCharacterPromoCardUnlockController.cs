/*
 * Unlocks a promo character for MrFixer. The check applies only in games with MrFixer, TheChairman
 * and RookCity. On each action it waits for the MrFixerCharacter card to flip under a chain of
 * conditions, then latches IsUnlocked.
 */
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers
{
    public class DarkWatchMrFixerCharacterPromoCardUnlockController : PromoCardUnlockController
    {
        public DarkWatchMrFixerCharacterPromoCardUnlockController(GameController gameController) : base(gameController, "MrFixer", "DarkWatchMrFixerCharacter")
        {
        }

        public override bool IsUnlockPossibleThisGame()
        {
            return this.AreInGame(new string[]
            {
                "MrFixer",
                "TheChairman",
                "RookCity"
            });
        }

        public override bool CheckForUnlock(GameAction action)
        {
            if (action is FlipCardAction)
            {
                if (this.DidJustFlip((FlipCardAction)action, "MrFixerCharacter"))
                {
                    // The latest damage journal entry must be TheOperative hitting
                    // MrFixerCharacter, so the flip has to follow that damage with no other damage
                    // logged in between.
                    if (Journal.DoesMostRecentDealDamageEntryMatchCriteria((DealDamageJournalEntry dd) => dd != null && dd.SourceCard.Identifier == "TheOperative" && dd.TargetCard.Identifier == "MrFixerCharacter"))
                    {
                        if (WasInPlayBeforeMoveThisTurn("BloodyKnuckles"))
                        {
                            if (this.WasInPlayBeforeMoveThisTurn((Card c) => c.IsStyle))
                            {
                                // A style card must have been in play and no tool card; both are
                                // judged from before any move this turn.
                                if (!this.WasInPlayBeforeMoveThisTurn((Card c) => c.IsTool))
                                {
                                    IsUnlocked = true;
                                }
                            }
                        }
                    }
                }
            }
            // Nothing here sets IsUnlocked back to false, so once the conditions are met this
            // keeps returning true.
            return IsUnlocked;
        }
    }
}

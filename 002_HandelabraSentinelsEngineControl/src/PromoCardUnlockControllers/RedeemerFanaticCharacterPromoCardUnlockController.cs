/*
 * Unlocks a promo card on a villain-destroyed victory with Undaunted in play. The final damage
 * tied to FanaticCharacter and ApostateCharacter must come from Absolution. AegisOfResurrection
 * must also have set FanaticCharacter's HP before the last play of PrayerOfDesperation.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using System.Runtime.CompilerServices;
namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers
{
	public class RedeemerFanaticCharacterPromoCardUnlockController : PromoCardUnlockController
	{
		public RedeemerFanaticCharacterPromoCardUnlockController(GameController gameController) : base(gameController, "Fanatic", "RedeemerFanaticCharacter")
		{
		}
		public override bool IsUnlockPossibleThisGame()
		{
			return this.AreInGame(new string[]
			{
				"Apostate",
				"Fanatic"
			}, null);
		}
		public override bool CheckForUnlock(GameAction action)
		{
			if (base.IsGameOverVictory(action, EndingResult.VillainDestroyedVictory) && base.IsInPlayAndNotUnderCard("Undaunted"))
			{
				if (base.DidDealFinalDamage("FanaticCharacter", "ApostateCharacter", (DealDamageJournalEntry dd) => dd.CardThatCausedDamageToOccur.Identifier == "Absolution"))
				{
					// The first matching HP-set entry is used, and if none exists the unlock is
					// skipped.
					SetHPJournalEntry setHPJournalEntry = base.Journal.QueryJournalEntries<SetHPJournalEntry>((SetHPJournalEntry e) => e.Card.Identifier == "FanaticCharacter" && e.CardSource.Identifier == "AegisOfResurrection").FirstOrDefault<SetHPJournalEntry>();
					if (setHPJournalEntry != null)
					{
						PlayCardJournalEntry playCardJournalEntry = base.Journal.QueryJournalEntries<PlayCardJournalEntry>((PlayCardJournalEntry e) => e.CardPlayed.Identifier == "PrayerOfDesperation").LastOrDefault<PlayCardJournalEntry>();
						int? entryIndex = base.Journal.GetEntryIndex(setHPJournalEntry);
						bool flag = entryIndex.HasValue;
						int? entryIndex2 = base.Journal.GetEntryIndex(playCardJournalEntry);
						// Both journal indexes must exist, and the HP-set must come first.
						// Example: set at index 10 and prayer at 14 unlocks; prayer at 8 does not.
						if (flag && entryIndex2.HasValue && entryIndex.GetValueOrDefault() < entryIndex2.GetValueOrDefault())
						{
							this.IsUnlocked = true;
						}
					}
				}
			}
			return this.IsUnlocked;
		}
	}
}

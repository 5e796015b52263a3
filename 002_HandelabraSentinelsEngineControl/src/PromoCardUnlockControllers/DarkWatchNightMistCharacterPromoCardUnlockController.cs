/*
 * Unlocks a promo card once Oblivion leaves play for the trash while MasterOfMagic is in play.
 * Earlier this turn, Oblivion must have revealed two cards from a deck with magic number 4, and it
 * must have damaged both a hero and a villain. Unlocking needs NightMist, Expatriette and
 * RealmOfDiscord in the game.
 */
using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using System.Runtime.CompilerServices;
namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers
{
	public class DarkWatchNightMistCharacterPromoCardUnlockController : PromoCardUnlockController
	{
		public DarkWatchNightMistCharacterPromoCardUnlockController(GameController gameController) : base(gameController, "NightMist", "DarkWatchNightMistCharacter")
		{
		}
		public override bool IsUnlockPossibleThisGame()
		{
			return this.AreInGame(new string[]
			{
				"NightMist",
				"Expatriette",
				"RealmOfDiscord"
			}, null);
		}
		public override bool CheckForUnlock(GameAction action)
		{
			if (base.WasJustMovedToTrashFromPlay(action, "Oblivion") && base.IsInPlayAndNotUnderCard("MasterOfMagic"))
			{
				// Only deck-to-revealed moves caused by Oblivion this turn count.
				IEnumerable<MoveCardJournalEntry> source = from e in base.Journal.MoveCardEntriesThisTurn()
				where e.FromLocation.IsDeck && e.ToLocation.IsRevealed && e.CardSource.Identifier == "Oblivion"
				select e;
				// Sorting by journal index descending and taking two keeps the two most recent
				// reveals. If fewer than two exist, the count check below fails.
				IEnumerable<Card> source2 = from e in source.OrderByDescending((MoveCardJournalEntry e) => base.Journal.GetEntryIndex(e)).Take(2)
				select e.Card;
				if (source2.Count<Card>() == 2)
				{
					if (source2.All((Card c) => c.MagicNumber.HasValue && c.MagicNumber.Value == 4))
					{
						// The triggering action is treated as a MoveCardAction, so the moved card
						// is the Oblivion whose damage is checked.
						Card oblivion = ((MoveCardAction)action).CardToMove;
						bool flag = base.GetDealDamageEntriesThisTurn().Any((DealDamageJournalEntry e) => e.TargetCard.IsHero && e.CardThatCausedDamageToOccur == oblivion);
						bool flag2 = base.GetDealDamageEntriesThisTurn().Any((DealDamageJournalEntry e) => e.TargetCard.IsVillain && e.CardThatCausedDamageToOccur == oblivion);
						if (flag && flag2)
						{
							this.IsUnlocked = true;
						}
					}
				}
			}
			// IsUnlocked is returned even when the checks fail, so an earlier unlock keeps being
			// reported.
			return this.IsUnlocked;
		}
	}
}

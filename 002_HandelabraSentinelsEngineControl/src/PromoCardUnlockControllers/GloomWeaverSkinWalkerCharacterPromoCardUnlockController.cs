/*
 * Decides a promo unlock when the game ends. Both branches need the Spite agent character, Rook
 * City, and past defeats of both villains.
 */
using System;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using System.Runtime.CompilerServices;
namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers
{
	public class GloomWeaverSkinWalkerCharacterPromoCardUnlockController : PromoCardUnlockController
	{
		public GloomWeaverSkinWalkerCharacterPromoCardUnlockController(GameController gameController) : base(gameController, "GloomWeaver", "GloomWeaverSkinWalkerCharacter")
		{
		}
		public override bool IsUnlockPossibleThisGame()
		{
			return this.IsCharacterInGame("SpiteAgentOfGloomCharacter") && this.IsInGame("RookCity", null) && base.HasVillainEverBeenDefeated("SpiteCharacter") && base.HasVillainEverBeenDefeated("GloomWeaverCharacter");
		}
		/// <summary>
		/// A victory needs the agent card flipped, no cards under SafeHouse, and at least five
		/// victims in play. A loss needs the agent unflipped, at most two unflipped drug cards, and
		/// at least five victims destroyed by cards whose owner is Spite.
		/// </summary>
		public override bool CheckForUnlock(GameAction action)
		{
			if (base.IsGameOver(action))
			{
				// The result of the `as` cast is used without a null check, so this relies on
				// IsGameOver matching only GameOverAction.
				GameOverAction gameOverAction = action as GameOverAction;
				if (gameOverAction.ResultIsVictory)
				{
					if (base.IsCardFlipped("SpiteAgentOfGloomCharacter"))
					{
						if (base.FindCardsWhere((Card c) => c.IsUnderCard && c.Location.OwnerCard.Identifier == "SafeHouse").Count<Card>() == 0)
						{
							if (base.FindCardsWhere((Card c) => c.IsInPlay && c.IsVictim).Count<Card>() >= 5)
							{
								this.IsUnlocked = true;
							}
						}
					}
				}
				else if (!base.IsCardFlipped("SpiteAgentOfGloomCharacter"))
				{
					if (base.FindCardsWhere((Card c) => !c.IsFlipped && c.IsDrug).Count<Card>() <= 2)
					{
						if (base.FindNumberOfCardsDestroyedThisGame((DestroyCardJournalEntry e) => e.Card.IsVictim && e.CardSource.Owner.Identifier == "Spite") >= 5)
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

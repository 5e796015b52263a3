/*
 * Unlocks a promo card on an alternate victory when no voodoo pin is in play and at least two of
 * four listed cards are in play and not under another card. It is possible only when GloomWeaver
 * is in the game and SpiteCharacter has been defeated before.
 */
using Handelabra.Sentinels.Engine.Model;
using System.Runtime.CompilerServices;
namespace Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers
{
	public class SpiteAgentOfGloomCharacterPromoCardUnlockController : PromoCardUnlockController
	{
		public SpiteAgentOfGloomCharacterPromoCardUnlockController(GameController gameController) : base(gameController, "Spite", "SpiteAgentOfGloomCharacter")
		{
		}
		public override bool IsUnlockPossibleThisGame()
		{
			return this.IsInGame("GloomWeaver", null) && base.HasVillainEverBeenDefeated("SpiteCharacter");
		}
		public override bool CheckForUnlock(GameAction action)
		{
			if (base.IsGameOverVictory(action, EndingResult.AlternateVictory))
			{
				if (!base.AreAnyInPlay((Card c) => c.IsVoodooPin))
				{
					int num = 0;
					string[] array = new string[]
					{
						"CursedAcolyte",
						"ProfaneZealot",
						"ChosenDisciple",
						"OphidiaTheDeceiver"
					};
					// Counting stops as soon as two matches are found, because further matches
					// cannot change the outcome.
					for (int i = 0; i < array.Length; i++)
					{
						string identifier = array[i];
						if (base.IsInPlayAndNotUnderCard(identifier))
						{
							num++;
						}
						if (num >= 2)
						{
							break;
						}
					}
					if (num >= 2)
					{
						this.IsUnlocked = true;
					}
				}
			}
			return this.IsUnlocked;
		}
	}
}

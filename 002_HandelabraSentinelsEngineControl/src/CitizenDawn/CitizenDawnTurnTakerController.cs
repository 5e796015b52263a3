/*
 * Sets up and judges the Citizen Dawn villain deck. At game start it plays citizen cards straight
 * from the deck and then shuffles. Its winnability check counts how many citizen cards remain in
 * the game once the character card has flipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class CitizenDawnTurnTakerController : TurnTakerController
	{
		public CitizenDawnTurnTakerController(TurnTaker turnTaker, GameController gameController)
			: base(turnTaker, gameController)
		{
		}
		// At the start of the game, play the first {H - 1} citizen cards in the deck other than {CitizenDare}, then shuffle the deck.
		public override IEnumerator StartGame() {
			int numberOfCitizens = GameController.Game.H - 1;
			// Cards are taken in deck order before the shuffle. For example, H = 4 gives 3
			// citizens, and if fewer non-Dare citizens exist, Take just returns those.
			List<Card> citizens = TurnTaker.Deck.Cards.Where(card => card.IsCitizen && card.Identifier != CITIZEN_DARE_IDENTIFIER).Take(numberOfCitizens).ToList();
			foreach (Card citizen in citizens)
			{
				IEnumerator playE = GameController.PlayCard(this, citizen, true);
				if (base.UseUnityCoroutines)
					yield return GameController.StartCoroutine(playE);
				else
				{
					GameController.ExhaustCoroutine(playE);
					yield return null;
				}
			}

			IEnumerator shuffleE = GameController.ShuffleCards(TurnTaker.Deck, null);
			if (base.UseUnityCoroutines)
				yield return GameController.StartCoroutine(shuffleE);
			else
			{
				GameController.ExhaustCoroutine(shuffleE);
				yield return null;
			}
		}

		public override bool IsGameWinnable()
		{
			if (this.CharacterCard.IsFlipped) {
				IEnumerable<Card> fullCitizenCards = GameController.FindCardsWhere(c=>c.IsCitizen && c != CharacterCard && !c.Location.IsOutOfGame, true);
				// With H = 3, the flipped side stays winnable only if at least 2 citizens (4 in
				// advanced mode) are still not out of the game. An unflipped character always
				// counts as winnable.
				if (GameController.Game.IsAdvanced)
				{
					return fullCitizenCards.Count() >= H + 1;
				}
				else
				{
					return fullCitizenCards.Count() >= H - 1;
				}
			}
			else
			{
				return true;
			}
		}

		private const string CITIZEN_DARE_IDENTIFIER = "CitizenDare";
	}
}

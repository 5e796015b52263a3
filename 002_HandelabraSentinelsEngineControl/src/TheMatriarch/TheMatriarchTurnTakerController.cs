/*
 * Sets up the villain at game start: Mask of the Matriarch is put into play, then the villain deck
 * is shuffled, with the character card's controller credited as the source of both.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheMatriarch
{
	public class TheMatriarchTurnTakerController : TurnTakerController
	{
		public TheMatriarchTurnTakerController (TurnTaker turnTaker, GameController gameController) : base (turnTaker, gameController)
		{
		}

		public override IEnumerator StartGame ()
		{
			// Put Mask of the Matriarch into play.
			Card mask = TurnTaker.GetCardByIdentifier ("MaskOfTheMatriarch");
			IEnumerator e1 = GameController.PlayCard(this, mask, true, null, false, new CardSource(CharacterCardController));

			// Shuffle the villain deck.
			IEnumerator e2 = GameController.ShuffleCards(TurnTaker.Deck, new CardSource(CharacterCardController));
			
			// The play runs before the shuffle, and in the non-Unity branch both finish before a
			// single null is yielded.
			if (UseUnityCoroutines) {
				yield return base.GameController.StartCoroutine (e1);
				yield return base.GameController.StartCoroutine (e2);
			} else {
				base.GameController.ExhaustCoroutine (e1);
				base.GameController.ExhaustCoroutine (e2);
				yield return null;
			}
		}
	}
}

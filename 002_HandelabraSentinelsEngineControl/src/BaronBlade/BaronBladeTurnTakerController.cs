/*
 * When the character card's controller is a BaronBladeCharacterCardController, the game start puts
 * the card with identifier MobileDefensePlatform into play and then shuffles the deck; with any
 * other controller, nothing happens.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
	public class BaronBladeTurnTakerController : TurnTakerController
	{
		public BaronBladeTurnTakerController(TurnTaker turnTaker, GameController gameController) : base(turnTaker, gameController)
		{
		}

		public override IEnumerator StartGame()
		{
			if (this.CharacterCardController is BaronBladeCharacterCardController)
			{
				Card mdp = TurnTaker.GetCardByIdentifier("MobileDefensePlatform");
				IEnumerator playCard = GameController.PlayCard(this, mdp, true, null, false, new CardSource(CharacterCardController), null);
				IEnumerator shuffle = GameController.ShuffleCards(TurnTaker.Deck, new CardSource(CharacterCardController));
				// In Unity mode each started coroutine is yielded, so the play finishes before the
				// shuffle begins; otherwise both run to completion in that order, and then a
				// single null is yielded.
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(playCard);
					yield return GameController.StartCoroutine(shuffle);
				}
				else
				{
					GameController.ExhaustCoroutine(playCard);
					GameController.ExhaustCoroutine(shuffle);
					yield return null;
				}
			}
			yield break;
		}
	}
}

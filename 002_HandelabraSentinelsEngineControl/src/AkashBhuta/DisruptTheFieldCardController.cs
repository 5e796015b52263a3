/*
 * Plays a one-shot card: the decision maker destroys an environment card, then the top card of
 * this villain deck is played, then the top card of the environment deck.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;


namespace Handelabra.Sentinels.Engine.Controller.AkashBhuta
{
	public class DisruptTheFieldCardController : CardController
	{
		public DisruptTheFieldCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			//Select and destroy an environment card
			IEnumerator destroy = DestroyCards(DecisionMaker, (Card c) => c.IsEnvironment);

			//Play the top card of your deck
			IEnumerator playV = PlayTopCardOfDeck(TurnTakerController);

			//Play the top card of the environment deck
			IEnumerator playE = PlayTopCardOfDeck(GameController.FindEnvironmentTurnTakerController());

			// The three steps run strictly in the order listed, so both plays happen only after
			// the destruction has resolved, in either coroutine mode.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(destroy);
				yield return GameController.StartCoroutine(playV);
				yield return GameController.StartCoroutine(playE);
			}
			else
			{
				GameController.ExhaustCoroutine(destroy);
				GameController.ExhaustCoroutine(playV);
				GameController.ExhaustCoroutine(playE);
				yield return null;
			}
		}
	}
}

/*
 * Looks for a card whose identifier is TheShrineOfTheEnnead. If it exists, the top card beneath it
 * is played; if nothing is beneath it, a low-priority message is sent instead. Then the top card
 * of the villain deck is played. That play step runs whether or not the shrine was found.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class RiseToPowerCardController : CardController
	{
		public RiseToPowerCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		public override IEnumerator Play()
		{
			//If the Shrine of the Ennead is in play, put the top card of its underneath pile into play.
			Card shrine = FindCardsWhere((Card c) => c.Identifier == "TheShrineOfTheEnnead").FirstOrDefault();
			IEnumerator coroutine = null;
			// If there is no shrine, both the play and the message are skipped without notice.
			if (shrine != null)
			{
				Card top = shrine.UnderLocation.TopCard;
				if (top != null)
				{
					// The card is taken from under the shrine, not from the deck. It resolves
					// fully before the villain deck play that follows.
					coroutine = PlayCard(top, true, null, false);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
					}
					else
					{
						GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}
				}
				else
				{
					// This branch only reports the empty pile and changes nothing on the board.
					coroutine = SendMessage("There are no cards under the Shrine of the Ennead for Rise to Power to bring into play.", Priority.Low, null, false);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
					}
					else
					{
						GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}
				}

			}

			//Play the top card of the villain deck.
			coroutine = PlayTheTopCardOfTheVillainDeckResponse(null);
			// This final step runs on every path through the method, so the villain deck is always
			// asked to play.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			yield break;
		}
	}
}

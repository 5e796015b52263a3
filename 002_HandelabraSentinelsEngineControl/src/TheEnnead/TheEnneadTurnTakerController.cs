/*
 * Sets up the villain team at game start. A random subset of the character cards, sized by the
 * hero count H, is put into play. The remaining characters are moved under the shrine card, and
 * then that under-pile is shuffled.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class TheEnneadTurnTakerController : TurnTakerController
	{
		public TheEnneadTurnTakerController(TurnTaker turnTaker, GameController gameController)
		: base(turnTaker, gameController)
		{
		}

		public override IEnumerator StartGame()
		{
			// Collects every character card of this turn taker into a mutable list. Its leftover
			// contents after the loop become the shrine pile.
			List<Card> villains = TurnTaker.GetAllCards(true).Where(c => c.IsCharacter).ToList();

			// Play a random character from the villain team to challenge each hero.
			List<Card> rndVillains = villains.TakeRandom(GameController.Game.H, GameController.Game.RNG).ToList();

			// Iterates a separate list, so removing each played card from villains is allowed. For
			// example, with 5 characters and H = 3, three are played and two remain.
			foreach (Card villain in rndVillains)
			{
				IEnumerator coroutine = GameController.PlayCard(this, villain, true);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(coroutine);
				}
				else
				{
					GameController.ExhaustCoroutine(coroutine);
					yield return null;
				}

				villains.Remove(villain);
			}

			// Place remaining villains under The Shrine. Shuffle The Shrine's Under.
			Card shrine = TurnTaker.FindCard("TheShrineOfTheEnnead");
			{
				// Place remaining villains under The Shrine.
				IEnumerator coroutine = GameController.BulkMoveCards(this, villains, shrine.UnderLocation);

				// Shuffle The Shrine's Under.
				IEnumerator shuffleCoroutine = GameController.ShuffleCards(shrine.UnderLocation);
				// The bulk move finishes before the shuffle starts, so the shuffle acts on the
				// full under-pile.
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(coroutine);
					yield return GameController.StartCoroutine(shuffleCoroutine);
				}
				else
				{
					GameController.ExhaustCoroutine(coroutine);
					GameController.ExhaustCoroutine(shuffleCoroutine);
					yield return null;
				}
			}
		}

	}
}

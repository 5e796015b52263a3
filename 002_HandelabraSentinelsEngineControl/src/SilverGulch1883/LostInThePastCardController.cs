/*
 * Card controller that, when played, discards the top two cards of its turn taker's deck. Two
 * triggers then act on every turn of that turn taker. At the start of the turn, if the trash has
 * cards, it posts a message and moves the top trash card to the deck. At the end of the turn, an
 * empty trash ends the game as an environment defeat. The special string keeps the deck and trash
 * counts visible.
 */
using System;

using System.Collections;

using System.Linq;

using Handelabra.Sentinels.Engine.Model;

using System.Collections.Generic;



namespace Handelabra.Sentinels.Engine.Controller.SilverGulch1883

{

	public class LostInThePastCardController : CardController

	{

		public LostInThePastCardController(Card card, TurnTakerController turnTakerController)

			: base(card, turnTakerController)

		{

			// The criteria accept every card, so the display gives the total counts of the deck
			// and the trash.
			SpecialStringMaker.ShowNumberOfCardsAtLocations(() => new Location[]{ TurnTaker.Deck, TurnTaker.Trash}, new LinqCardCriteria((c) => true), () => true);

		}



		public override IEnumerator Play()

		{

			IEnumerator coroutine = DiscardTopCards(TurnTaker.Deck, 2);

			// Usual dual path: yield to Unity's scheduler when it is enabled, or else run the
			// coroutine to completion at once.
			if(base.UseUnityCoroutines)

			{

				yield return base.GameController.StartCoroutine(coroutine);

			}

			else

			{

				base.GameController.ExhaustCoroutine(coroutine);

			}

		}



		public override void AddTriggers()

		{

			base.AddEndOfTurnTrigger(this.TurnTaker, CheckIfGameOverResponse, TriggerType.GameOver);

			// The two triggers work together: a trash that holds one card at the start of the turn
			// and gains none during it is emptied, so the game is lost at that turn's end.
			this.AddStartOfTurnTrigger(this.TurnTaker, PutTopCardOfEnvironmentTrashOnBottomOfEnvironmentDeckResponse, TriggerType.MoveCard, null);

		}



		private IEnumerator CheckIfGameOverResponse(PhaseChangeAction phaseChange)

		{

			if(TurnTaker.Trash.Cards.Count() == 0)

			{

				IEnumerator coroutine = GameOver(EndingResult.EnvironmentDefeat, "The heroes have become lost in time.");

				if(base.UseUnityCoroutines)

				{

					yield return base.GameController.StartCoroutine(coroutine);

				}

				else

				{

					base.GameController.ExhaustCoroutine(coroutine);

				}

			}

			yield break;

		}



		private IEnumerator PutTopCardOfEnvironmentTrashOnBottomOfEnvironmentDeckResponse(PhaseChangeAction phaseChange)

		{

			// The guard keeps TopCard from being read on an empty trash; with nothing to move, no
			// message is sent.
			if(TurnTaker.Trash.Cards.Count() > 0)

			{

				IEnumerator coroutine = GameController.SendMessageAction($"{Card.Title} moves the top card of the environment trash to the bottom of the environment deck...", Priority.Medium, GetCardSource());

				if(base.UseUnityCoroutines)

				{

					yield return base.GameController.StartCoroutine(coroutine);

				}

				else

				{

					base.GameController.ExhaustCoroutine(coroutine);

				}

				// Runs after the announcement, so the message comes before the move it describes.
				coroutine = MoveCard(TurnTaker.Trash.TopCard, TurnTaker.Deck, true);

				if(base.UseUnityCoroutines)

				{

					yield return base.GameController.StartCoroutine(coroutine);

				}

				else

				{

					base.GameController.ExhaustCoroutine(coroutine);

				}

			}

			yield break;

		}

	}

}

/*
 * Sets up an underboss that reacts to each hero card actually destroyed by healing villain
 * characters 3 HP. GainHPResponse chooses who is healed from The Operative's flip state and
 * whether The Chairman is in play. It builds a message to match, then runs the message and heals
 * in order under either coroutine mode.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
	public class TheFenceCardController : UnderbossCardController
	{
		public TheFenceCardController(Card card, TurnTakerController turnTakerController)
		: base(card, turnTakerController)
		{
			CardIdentifierToSearchForAtEndOfTurn = "Thief";
		}

		public override void AddTriggers()
		{
			// WasCardDestroyed keeps destructions that did not happen from triggering a heal.
			AddTrigger((DestroyCardAction destroyCard) => destroyCard.CardToDestroy.Card.IsHero && destroyCard.WasCardDestroyed, GainHPResponse, TriggerType.GainHP, TriggerTiming.After);
			base.AddTriggers();
		}

		private IEnumerator GainHPResponse(DestroyCardAction destroyCard)
		{
			string message = Card.Title + " causes " + TheChairmanCharacterCard.Title + " to regain 3 HP.";
			IEnumerator GainHPRoutine = GainHP(TheChairmanCharacterCard, 3);
			IEnumerator GainHP1Routine = null;

			// An unflipped Operative is healed too: alone if The Chairman is out of play,
			// otherwise alongside him. A flipped Operative leaves only The Chairman's heal.
			if (!TheOperativeCharacterCard.IsFlipped)
			{
				if (!TheChairmanCharacterCard.IsInPlayAndNotUnderCard)
				{
					message = Card.Title + " causes " + TheOperativeCharacterCard.Title + " to regain 3 HP.";
					GainHPRoutine = GainHP(TheOperativeCharacterCard, 3);
				}
				else
				{
					message = Card.Title + " causes " + TheChairmanCharacterCard.Title + " and " + TheOperativeCharacterCard.Title + " to each regain 3 HP.";
					GainHP1Routine = GainHP(TheOperativeCharacterCard, 3);
				}
			}

			IEnumerator MessageRoutine = SendMessage(message, Priority.Low, null, true);
			// In Unity mode each routine is yielded in turn; otherwise each runs to completion
			// before a single yield.
			if (UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(MessageRoutine);
				yield return this.GameController.StartCoroutine(GainHPRoutine);
				if (GainHP1Routine != null)
				{
					yield return this.GameController.StartCoroutine(GainHP1Routine);
				}
			}
			else
			{
				this.GameController.ExhaustCoroutine(MessageRoutine);
				this.GameController.ExhaustCoroutine(GainHPRoutine);
				if (GainHP1Routine != null)
				{
					this.GameController.ExhaustCoroutine(GainHP1Routine);
				}
				yield return null;
			}
		}
	}
}

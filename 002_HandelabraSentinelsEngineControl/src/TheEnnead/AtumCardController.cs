/*
 * Atum's villain character card registers an Ankh symbol action and a start-of-villain-turn
 * trigger used while incapacitated. The Ankh action reveals from the villain deck until one card
 * with the Sun keyword is found and plays it, with no shuffle afterward. The trigger posts a
 * message, then shuffles the villain trash into the villain deck.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class AtumCardController : EnneadGodCharacterCardController
	{
		public AtumCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			base.AddSymbolAction(s => s == Ankh, () => base.RevealCards_PlayCard_ReturnNonMatchingCards(base.TurnTaker.Deck, c => c.Definition.Keywords.Contains(Sun), 1, Sun, shuffleRemainingIntoDeck_AfterPlay: false, showRevealMessage: true), TriggerType.PlayCard, TriggerType.EnneadAnhkEffect);
		}

		// Survival ability: At the start of the villain turn, Atum shuffles the villain trash into the villain deck.
		protected override ITrigger AddIncapacitatedTrigger()
		{
			return base.AddStartOfTurnTrigger(base.TurnTaker, this.ShuffleTrashIntoDeckWithMessageResponse, TriggerType.ShuffleTrashIntoDeck);
		}

		private IEnumerator ShuffleTrashIntoDeckWithMessageResponse(PhaseChangeAction p)
		{
			// Atum shuffles the villain trash into the villain deck.
			IEnumerator coroutine = base.SendMessage("Atum shuffles the villain trash into the villain deck.");

			// Both branches run the message before the shuffle. The flag only decides whether each
			// coroutine is yielded to Unity or exhausted inline.
			if (base.UseUnityCoroutines) {
				yield return GameController.StartCoroutine(coroutine);
				yield return GameController.StartCoroutine(ShuffleTrashIntoDeck(base.TurnTaker));
			} else {
				GameController.ExhaustCoroutine(coroutine);
				GameController.ExhaustCoroutine(ShuffleTrashIntoDeck(base.TurnTaker));
			}

			yield break;
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	public partial class GameController
	{		
		/// <summary>
		/// The hero chooses cards in their hand and discards them.
		/// </summary>
		/// <param name="hero">This hero is making the decision.</param>
		/// <param name="storedResults">Results of the discard cards decisions will be stored here.</param>
		/// <param name="additionalCriteria">Cards the hero may choose to discard must meet this criteria.</param>
		/// <param name="cardSource">What caused this discard to happen.</param>
		/// <returns>An enumerator to be used in a Coroutine.</returns>
		public IEnumerator SelectAndDiscardCardsAction(HeroTurnTakerController hero, List<SelectCardDecision> storedResults, bool optional, Func<Card, bool> additionalCriteria, CardSource cardSource)
		{
			// The decision offers every card currently in the hero's hand; additionalCriteria
			// narrows which of them may be chosen.
			SelectCardDecision decision = new SelectCardDecision(this, hero, SelectionType.DiscardCard, hero.HeroTurnTaker.Hand.Cards, isOptional: optional, additionalCriteria: additionalCriteria, cardSource: cardSource);
			if (storedResults != null)
			{
				// The decision is stored before anything is selected, so callers see it even when
				// the hand is empty and no card gets discarded.
				storedResults.Add(decision);
			}

			// The forced-discard message is sent only when exactly one card can be chosen and the
			// choice is mandatory, and only when every name used in the text is non-null, so
			// building the message never dereferences a null.
			if (decision.Choices.Count() == 1 && !decision.IsOptional &&
				cardSource != null && cardSource.Card != null && cardSource.Card.Title != null && 
				hero != null && hero.TurnTaker != null && hero.TurnTaker.Name != null &&
				decision.Choices.FirstOrDefault() != null && decision.Choices.FirstOrDefault().Title != null)
			{
				Card cardToDiscard = decision.Choices.FirstOrDefault();
				// For example, a card titled "X" making hero "Y" discard "Z" yields "X forced Y to
				// discard Z." with Z attached as an additional card.
				IEnumerator forcedMessageCoroutine = this.SendMessageAction($"{cardSource.Card.Title} forced {hero.TurnTaker.Name} to discard {cardToDiscard.Title}.", Priority.Medium, cardSource, associatedCards: new Card[] { cardToDiscard }, showCardSource: true);
				if (this.UseUnityCoroutines)
				{
					yield return this.StartCoroutine(forcedMessageCoroutine);
				}
				else
				{
					// Outside Unity the inner coroutine is run to completion here, and the single
					// null yield keeps this method a valid coroutine for the caller.
					this.ExhaustCoroutine(forcedMessageCoroutine);
					yield return null;
				}
			}

			// This is checked after the forced message, so a mandatory single-card discard still
			// announces itself before the discard happens.
			if (hero.HeroTurnTaker.HasCardsInHand)
			{
				// The decision passed to DiscardCard is the outer decision, not d, so the discard
				// is linked to the same object that was stored in storedResults.
				IEnumerator enumerator = SelectCardAndDoAction(decision, (SelectCardDecision d) => DiscardCard(hero, d.SelectedCard, decision.ToEnumerable(), cardSource: cardSource));
				if (this.UseUnityCoroutines)
				{
					yield return this.StartCoroutine(enumerator);
				}
				else
				{
					this.ExhaustCoroutine(enumerator);
					yield return null;
				}
			}
			else
			{
				// With an empty hand the player is told nothing can be discarded instead of being
				// shown a decision with no choices.
				IEnumerator sendMessageCoroutine = this.SendMessageAction(hero.Name + " has no cards in their hand to discard.", Priority.High, cardSource, showCardSource: true);
				if (this.UseUnityCoroutines)
				{
					yield return this.StartCoroutine(sendMessageCoroutine);
				}
				else
				{
					this.ExhaustCoroutine(sendMessageCoroutine);
					yield return null;
				}
			}

			yield break;
		}

		#region Heal actions
        #endregion
    }
}

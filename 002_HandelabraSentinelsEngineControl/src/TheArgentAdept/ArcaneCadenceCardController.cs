/*
 * Reveals cards from the top of the hero's deck and gives each revealed card a different
 * destination in a fixed order: one to hand, one to the top of the deck, one to the bottom, one to
 * the trash, and one played. revealedCards tracks which revealed cards are still unplaced. Each
 * step offers only cards in that list and then removes whatever was chosen. A step is skipped once
 * the list is empty, so a short reveal ends the sequence early. Anything still left at the end is
 * logged as an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;


namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept
{
	public class ArcaneCadenceCardController : CardController
	{

		public ArcaneCadenceCardController (Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			//reveal the top 5 cards of your deck
			List<Card> revealedCards = new List<Card> ();
			// revealedCards is filled with the cards actually revealed; the Count checks below
			// handle a list shorter than five.
			IEnumerator coroutine = this.RevealCards (base.TurnTaker.Deck, 5, revealedCards, false, RevealedCardDisplay.None);
			if (base.UseUnityCoroutines) {
				yield return base.GameController.StartCoroutine(coroutine);
			} else {
				base.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			//put one into your hand
			if (revealedCards.Count > 0) {
				List<SelectCardDecision> movedCards = new List<SelectCardDecision> ();
				// Limiting the criterion to revealedCards keeps the choice to cards from this
				// reveal that have not yet been placed.
				coroutine = this.SelectCardFromLocationAndMoveIt (
					this.HeroTurnTakerController,
					base.TurnTaker.Revealed,
					new LinqCardCriteria (c => revealedCards.Contains (c)),
					base.HeroTurnTaker.Hand,
					false, true, false, false, false,
					movedCards
				);
				if (base.UseUnityCoroutines) {
					yield return base.GameController.StartCoroutine (coroutine);
				} else {
					base.GameController.ExhaustCoroutine (coroutine);
					yield return null;
				}

				// Removing the chosen card keeps revealedCards in step with what is still
				// unplaced, so each later Count check and criterion sees only remaining cards.
				revealedCards.RemoveAll (c => movedCards.Any (d => d.SelectedCard == c));
			}

			//put one on top of your deck
			if (revealedCards.Count > 0) {
				List<SelectCardDecision> movedCards = new List<SelectCardDecision> ();
				coroutine = this.SelectCardFromLocationAndMoveIt (
					this.HeroTurnTakerController,
					base.TurnTaker.Revealed,
					new LinqCardCriteria (c => revealedCards.Contains (c)),
					base.HeroTurnTaker.Deck,
					false, true, false, false, false,
					movedCards
				);
				if (base.UseUnityCoroutines) {
					yield return base.GameController.StartCoroutine (coroutine);
				} else {
					base.GameController.ExhaustCoroutine (coroutine);
					yield return null;
				}
				revealedCards.RemoveAll (c => movedCards.Any (d => d.SelectedCard == c));
			}

			//put one of them on the bottom of your deck
			if (revealedCards.Count > 0) {
				List<SelectCardDecision> movedCards = new List<SelectCardDecision> ();
				// Identical to the top-of-deck call except for the final argument, which is true
				// here for the bottom placement.
				coroutine = this.SelectCardFromLocationAndMoveIt (
					this.HeroTurnTakerController,
					base.TurnTaker.Revealed,
					new LinqCardCriteria (c => revealedCards.Contains (c)),
					base.HeroTurnTaker.Deck,
					false, true, false, false, true,
					movedCards
				);
				if (base.UseUnityCoroutines) {
					yield return base.GameController.StartCoroutine (coroutine);
				} else {
					base.GameController.ExhaustCoroutine (coroutine);
					yield return null;
				}
				revealedCards.RemoveAll (c => movedCards.Any (d => d.SelectedCard == c));
			}

			//put one of them into your trash
			if (revealedCards.Count > 0) {
				List<SelectCardDecision> movedCards = new List<SelectCardDecision> ();
				coroutine = this.SelectCardFromLocationAndMoveIt (
					this.HeroTurnTakerController,
					base.TurnTaker.Revealed,
					new LinqCardCriteria (c => revealedCards.Contains (c)),
					base.HeroTurnTaker.Trash,
					false, true, false, false, false,
					movedCards
				);
				if (base.UseUnityCoroutines) {
					yield return base.GameController.StartCoroutine (coroutine);
				} else {
					base.GameController.ExhaustCoroutine (coroutine);
					yield return null;
				}
				revealedCards.RemoveAll (c => movedCards.Any (d => d.SelectedCard == c));
			}

			//play one of them
			if (revealedCards.Count > 0) {
				// No choice is offered for the last card: with five revealed and four already
				// moved, exactly one remains to be played.
				Card revealedCard = revealedCards.First ();
				coroutine = this.PlayCard (revealedCards.First (), false, null, false);
				if (base.UseUnityCoroutines) {
					yield return base.GameController.StartCoroutine (coroutine);
				} else {
					base.GameController.ExhaustCoroutine (coroutine);
					yield return null;
				}
				revealedCards.Remove (revealedCard);
			}

			//if somehow none of the cards were moved anywhere (and there's still cards in the revealed area)
			if (revealedCards.Count > 0) {
				// Cards are left here when a selection step moved nothing, so later steps did not
				// take them either.
				Log.Error ("Arcane Cadence still has cards left to work with, but should be empty!");
			}
		}

	}
}

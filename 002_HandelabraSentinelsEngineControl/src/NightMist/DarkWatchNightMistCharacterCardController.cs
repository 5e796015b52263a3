/*
 * Hero character controller whose power shows the top three cards of its deck and returns them to
 * the deck. When the deck holds exactly one card, it only sends a message naming that card. The
 * incapacitated abilities are chosen by index: 0 lets a hero draw, 1 lets a hero play a card, and
 * 2 moves the top card of a chosen turn taker's trash onto that turn taker's deck. Any other index
 * does nothing.
 */
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Handelabra.Sentinels.Engine.Controller.NightMist
{
	public class DarkWatchNightMistCharacterCardController : HeroCharacterCardController
	{
		public DarkWatchNightMistCharacterCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}



		// Reveal the top 3 cards of your deck and put them back on your deck.
		public override IEnumerator UsePower(int index = 0)
		{
			// Only the exactly-one-card case takes this path; a deck of zero, two or more cards
			// goes to the reveal branch below.
			if (TurnTaker.Deck.Cards.Count() == 1)
			{
				//put it right back!
				Card underDeck = TurnTaker.Deck.TopCard;
				IEnumerator coroutine = SendMessage("The only card in " + TurnTaker.Name + "'s deck is " + underDeck.Title + ". Putting it back.", Priority.High, new Card[] { underDeck });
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
				List<Card> storedResults = new List<Card>();

				// The cards are revealed into TurnTaker.Revealed without being displayed; the next
				// steps read that location directly.
				IEnumerator coroutine = RevealCards(TurnTaker.Deck, 3, storedResults, false, RevealedCardDisplay.None);

				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(coroutine);
				}
				else
				{
					GameController.ExhaustCoroutine(coroutine);
					yield return null;
				}

				// If nothing ended up in Revealed, the move step is skipped entirely.
				if (TurnTaker.Revealed.Cards.Count() > 0)
				{
					// Minimum and maximum are both 3 and every card qualifies, so the player picks
					// the cards from Revealed one after another and each goes onto the deck. The
					// picking order decides where each card ends up in the deck.
					coroutine = SelectCardsFromLocationAndMoveThem(HeroTurnTakerController, TurnTaker.Revealed, 3, 3, 
						new LinqCardCriteria((Card c) => true), 
						new MoveCardDestination[] { new MoveCardDestination(base.TurnTaker.Deck) },
						false, true, false, false, null, false);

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
		}

		public override IEnumerator UseIncapacitatedAbility(int index)
		{
			// Indices 0 to 2 match the three incapacitated abilities; anything else falls through
			// to default and does nothing.
			switch (index)
			{
				case 0:
					{
						// Select a hero to Draw a card
						IEnumerator coroutine = SelectHeroToDrawCard(HeroTurnTakerController, false, true);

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
					break;

				case 1:
					{
						//Select a hero to Play a card
						IEnumerator coroutine = SelectHeroToPlayCard(HeroTurnTakerController, false, true);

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
					break;

				case 2:
					{
						// Select any turn taker and put the top card of its trash on its deck.
						List<SelectTurnTakerDecision> storedResults = new List<SelectTurnTakerDecision>() { };
						// The chosen turn taker is written into storedResults, and the move below
						// runs only after this check.
						IEnumerator coroutine = SelectTurnTaker(HeroTurnTakerController, SelectionType.MoveCardOnDeck, storedResults, false, false);

						if (UseUnityCoroutines)
						{
							yield return GameController.StartCoroutine(coroutine);
						}
						else
						{
							GameController.ExhaustCoroutine(coroutine);
							yield return null;
						}

						// The list is read with First() only when a turn taker was actually
						// chosen.
						if (DidSelectTurnTaker(storedResults))
						{
							TurnTaker tome = storedResults.First().SelectedTurnTaker;

							// Moves the selected turn taker's top trash card onto its own deck,
							// not onto the hero's deck.
							coroutine = MoveCard(tome.Trash.TopCard, tome.Deck, false, false, false, true, true);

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

					break;

				default:

					break;
			}
		}

	}
}

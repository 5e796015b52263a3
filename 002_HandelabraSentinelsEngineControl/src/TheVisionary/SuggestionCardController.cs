/*
 * Lets the hero return villain trash cards to the villain deck and choose their order. Play counts
 * the villain trash and branches on it. With more than two cards, the hero picks two villain cards
 * there; with exactly two, both are taken; either way, the hero then chooses which one goes on top
 * of the deck while the other goes to the bottom. With one card, the hero chooses top or bottom
 * for it, and with none, a message is sent and logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheVisionary
{
	public class SuggestionCardController : CardController
	{
		public SuggestionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{

			// Only the villain found by FindVillainTurnTakerController is used, and its trash
			// count picks the branch below.
			TurnTakerController villain = GameController.FindVillainTurnTakerController();
			int cardsInTrash = villain.TurnTaker.Trash.Cards.Count();

			if (cardsInTrash >= 2)
            {
				// This stays null if the selection produces no decision, and then the move block
				// below does nothing.
				List<Card> selectedCards = null;

				// First, select 2 cards to potentially move
				if (cardsInTrash > 2)
				{
					List<SelectCardsDecision> storedResults = new List<SelectCardsDecision>();

					// The choice is limited to villain cards in the trash with a count of 2, and
					// the decision is stored in storedResults to be read back.
					IEnumerator selectE = SelectCards(HeroTurnTakerController, SelectionType.SearchTrash, card => card.IsVillain && card.IsInTrash, 2, storedResults, false, null, true);
					if (this.UseUnityCoroutines)
					{
						yield return this.GameController.StartCoroutine(selectE);
					}
					else
					{
						this.GameController.ExhaustCoroutine(selectE);
						yield return null;
					}

					SelectCardsDecision selectCardsDecision = storedResults.FirstOrDefault();
					if (selectCardsDecision != null)
                    {
						// Each inner decision adds its SelectedCard, so selectedCards holds the
						// picked cards in decision order.
						selectedCards = new List<Card>(from d in selectCardsDecision.SelectCardDecisions select d.SelectedCard);
                    }
				}
				else
                {
                    Log.Debug("Automatically selected the only 2 cards in the villain trash.");
                    // With exactly two cards, both are copied into a new list, so removing one
                    // below leaves the trash collection itself unchanged.
                    selectedCards = new List<Card>(villain.TurnTaker.Trash.Cards);
				}
				


				if(selectedCards != null && selectedCards.Count() > 0)
                {
					// Any count other than 2 leaves the trash as it is.
					int numChosenCards = selectedCards.Count();

					// if there are 2 somehow, prompt which one goes first
					if (numChosenCards == 2)
					{
						// Prompt the player to select which one to put on top first.
						List<SelectCardDecision> selectedCard = new List<SelectCardDecision>();
						// The hero picks one of the two cards for the top. Example: picking A from
						// [A, B] puts A on top of the deck and B at the bottom.
						IEnumerator selectAndMoveE = SelectCard(this.HeroTurnTakerController, SelectionType.MoveCardOnDeck, selectedCards, selectedCard, false, false);

                        if (this.UseUnityCoroutines)
                        {
							yield return this.GameController.StartCoroutine(selectAndMoveE);
                        }
                        else
                        {
                            this.GameController.ExhaustCoroutine(selectAndMoveE);
							yield return null;
                        }

						// find out who was selected to move up, and move it to the top
						Card cardToPutOnTop = (from d in selectedCard where d.Completed select d.SelectedCard).FirstOrDefault();
                        // If that choice did not complete, neither card moves.
                        if (cardToPutOnTop != null)
                        {
							// The third argument is false here and true in the second move below,
							// and that is the only difference between the top and bottom
							// placements.
							IEnumerator moveCardE = MoveCard(cardToPutOnTop, villain.TurnTaker.Deck, false, false, false, true);
                            if (this.UseUnityCoroutines)
                            {
								yield return this.GameController.StartCoroutine(moveCardE);
                            }
                            else
                            {
                                this.GameController.ExhaustCoroutine(moveCardE);
								yield return null;
                            }

							// find out who was not selected to move up, and move it to the bottom
							selectedCards.Remove(cardToPutOnTop);
							// Once the top card is removed, the remaining element is the card that
							// goes to the bottom.
							Card cardToPutOnBottom = selectedCards.FirstOrDefault();
							moveCardE = MoveCard(cardToPutOnBottom, villain.TurnTaker.Deck, true, false, false, true);
                            if (this.UseUnityCoroutines)
                            {
								yield return this.GameController.StartCoroutine(moveCardE);
                            }
                            else
                            {
								this.GameController.ExhaustCoroutine(moveCardE);
								yield return null;
                            }
                        }


                    }
				}

			}
			else if(cardsInTrash == 1)
            {
				Card cardToMove = villain.TurnTaker.Trash.TopCard;
				Location deck = villain.TurnTaker.Deck;
				// The one card gets two possible destinations, the top and the bottom of the same
				// deck, and the hero picks between them through SelectLocationAndMoveCard.
				MoveCardDestination[] destinations = new MoveCardDestination[]
				{
					new MoveCardDestination(deck), // top of deck
					new MoveCardDestination(deck, toBottom: true) // bottom of deck
				};

				//Prompt the player instead to move the single card up or down. 
				IEnumerator moveE = SelectLocationAndMoveCard(this.HeroTurnTakerController, cardToMove, destinations, false, true);
                if (this.UseUnityCoroutines)
                {
					yield return this.GameController.StartCoroutine(moveE);
                }
                else
                {
					this.GameController.ExhaustCoroutine(moveE);
					yield return null;
                }
			}
			else
            {
				// send a message that there are no cards to select.
				IEnumerator message = base.GameController.SendMessageAction("There are no cards in the villain trash to select and move.", Priority.High, this.GetCardSource(), null, false);
                // With an empty trash there is nothing to choose, so the hero only sees this
                // message at High priority.
                if (this.UseUnityCoroutines)
                {
                    yield return this.GameController.StartCoroutine(message);
                }
                else
                {
                    this.GameController.ExhaustCoroutine(message);
					yield return null;
				}
				Log.Debug("There are no cards in the villain trash to select and move.");
			}
		}
	}
}

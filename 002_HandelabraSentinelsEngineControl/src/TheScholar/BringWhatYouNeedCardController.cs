/*
 * The power reveals the top three cards of the owner's deck. If more than two are revealed, the
 * player moves exactly two of them to hand and the top remaining one back to the deck. With fewer
 * revealed, all of them go to hand. Anything still in the revealed area is then cleaned up back
 * into the deck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
	public class BringWhatYouNeedCardController : CardController
	{
		public BringWhatYouNeedCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override IEnumerator UsePower(int index = 0)
        {
            // Revealed cards are shown only when the deck holds fewer than three, for example a
            // deck of two cards.
            var display = RevealedCardDisplay.None;
            if (TurnTaker.Deck.Cards.Count() < 3)
            {
                display = RevealedCardDisplay.ShowRevealedCards;
            }

            IEnumerator coroutine = base.RevealCards(TurnTaker.Deck, 3, null, false, display);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // The count is taken over the whole Revealed location after the reveal. Three revealed
            // cards take this branch. With two, the else branch moves both straight to hand.
            if (TurnTaker.Revealed.Cards.Count() > 2)
            {
                // Minimum and maximum are both 2, and the criteria accept any card, so the player
                // must pick exactly two of the revealed cards.
                coroutine = base.SelectCardsFromLocationAndMoveThem(HeroTurnTakerController, TurnTaker.Revealed, 2, 2, new LinqCardCriteria((Card c) => true), new MoveCardDestination[]
                {
                    new MoveCardDestination(HeroTurnTaker.Hand)
                });
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }

                // This leaves the one card that was not chosen, which is moved back to the deck
                // with the extra argument passed as true.
                if (TurnTaker.Revealed.HasCards)
                {
                    coroutine = base.MoveCard(TurnTaker.Revealed.TopCard, TurnTaker.Deck, true);
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                }
            }
            else
            {
                coroutine = base.MoveCards(TurnTaker.Revealed.Cards, HeroTurnTaker.Hand);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }

            // This catches any card that the branches above left in the revealed area, so none
            // stays there after the power ends.
            if (TurnTaker.Revealed.HasCards)
            {
                coroutine = CleanupRevealedCards(TurnTaker.Revealed, TurnTaker.Deck);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }

            yield break;
        }
    }
}

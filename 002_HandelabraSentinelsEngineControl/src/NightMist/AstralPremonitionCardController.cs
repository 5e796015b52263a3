/*
 * Implements a hero power as a chain of choices in which each step's result gates the next. The
 * player discards a card, then picks a deck owner, then the top two cards of that deck are
 * revealed, with one put on top and one on the bottom. Results pass between the steps through
 * decision lists that the engine helpers fill.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.NightMist
{
	public class AstralPremonitionCardController : CardController
	{
		public AstralPremonitionCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		//	Discard 1 card.
		//	If 1 card was discarded, look at the top 2 cards of any deck.
		//	Put 1 on the bottom and 1 on top
		public override IEnumerator UsePower(int index = 0)
		{
			List<SelectCardDecision> storedResults = new List<SelectCardDecision>();

			IEnumerator coroutine = this.SelectAndDiscardCard(this.HeroTurnTakerController, false, null, storedResults);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			// Everything after the discard depends on this check. A player with an empty hand, or
			// who discards nothing, ends the power here.
			if (this.DidDiscardCards(storedResults, 1))
			{
				List<SelectTurnTakerDecision> storedResultsTurnTaker = new List<SelectTurnTakerDecision>();
				coroutine = this.SelectTurnTaker(this.HeroTurnTakerController, SelectionType.RevealCardsFromDeck, storedResultsTurnTaker);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(coroutine);
				}
				else
				{
					GameController.ExhaustCoroutine(coroutine);
					yield return null;
				}

				// Skips the reveal if no turn taker was chosen; otherwise the first stored
				// decision supplies the deck owner.
				if (this.DidSelectTurnTaker(storedResultsTurnTaker))
				{
					TurnTaker deckOwner = storedResultsTurnTaker.First().SelectedTurnTaker;
					//	Look at the top <2> cards of the <{DeckOwner}'s> deck.
					coroutine = this.RevealTwoCardsFromTopOfDeck_PutOnTopAndOnBottom(this.HeroTurnTakerController, deckOwner);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(coroutine);
					} else
					{
						GameController.ExhaustCoroutine(coroutine);
						yield return null;
					}
				}
			}

			yield break;
		}

		
	}
}

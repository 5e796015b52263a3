/*
 * Implements a card that searches the hero's deck for an Elemental card to put into hand, then
 * lets the player play a card from hand. Both coroutines are built first and then run one after
 * the other in each branch, so the search completes before the play choice is offered.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;


namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
	public class KeepMovingCardController : CardController
	{
        // Search your deck for an Elemental, put it into your hand, then you may play a card from your hand.

		public KeepMovingCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
            // Shows how many Elementals are in the deck, which is the pool the search picks from.
            this.SpecialStringMaker.ShowNumberOfCardsAtLocation(TurnTaker.Deck, new LinqCardCriteria((Card c) => c.IsElemental, "elemental"));
		}

		public override IEnumerator Play()
		{
            IEnumerator coroutine = SearchForCards(base.HeroTurnTakerController, true, false, 1, 1, new LinqCardCriteria((Card c) => c.IsElemental, "elemental"), true);
            IEnumerator playCoroutine = SelectAndPlayCardFromHand(base.HeroTurnTakerController, true, null, null, false);
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
                yield return this.GameController.StartCoroutine(playCoroutine);
            }
            else
            {
                // Without Unity, each coroutine is exhausted fully in turn, which keeps the search
                // ahead of the play just as in the Unity branch.
                this.GameController.ExhaustCoroutine(coroutine);
                this.GameController.ExhaustCoroutine(playCoroutine);
                yield return null;
            }

            yield break;
        }
	}
}

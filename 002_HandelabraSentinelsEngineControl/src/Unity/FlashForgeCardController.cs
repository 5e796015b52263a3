/*
 * The hero discards any number of cards, and the number actually discarded sets how many
 * mechanical golem or equipment cards can then be searched from the deck into hand. The decisions
 * stored during the discard carry that count from the first step to the second.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class FlashForgeCardController : CardController
    {
        public FlashForgeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            //You may discard any number of cards. For each card discarded this way...
            var storedResults = new List<SelectCardDecision>();

            // Passing null as the count lets the hero discard any number of cards. Every selection
            // is appended to storedResults, so the discard can be checked afterwards.
            IEnumerator coroutine = this.SelectAndDiscardCards(this.HeroTurnTakerController, null, false, 0, storedResults);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            //... you may search your deck for a mechanical golem card or equipment card and put it into your hand.
            var numberOfCardsDiscarded = storedResults.Where(d => d.Completed && d.SelectedCard != null && d.SelectedCard.Location == TurnTaker.Trash).Count();

            // A discard counts only if its decision completed and the card really sits in the
            // trash. A cancelled or redirected choice adds nothing. With zero, the player gets a
            // message and the card stops before searching.
            if (numberOfCardsDiscarded == 0)
            {
                coroutine = SendMessage("No cards were discarded, so no cards will be searched for.");

                if (UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }

                yield break;
            }

            // The search size equals the discard count. For example, discarding 3 cards allows 3
            // golem or equipment cards to be found.
            coroutine = SearchForCards(this.HeroTurnTakerController, true, false, null, numberOfCardsDiscarded, new LinqCardCriteria((Card c) => c.IsMechanicalGolem || c.IsEquipment, "mechanical golem or equipment", true), false, true, false);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}

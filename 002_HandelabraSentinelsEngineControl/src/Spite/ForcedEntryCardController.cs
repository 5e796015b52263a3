/*
 * When played, lets the decision maker play cards from under the Safe House, then has them destroy
 * one Victim card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public class ForcedEntryCardController : CardController
    {
        public ForcedEntryCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // ...Play the cards under the Safe House... 
            IEnumerable<Card> cardsUnderSafeHouse = GameController.FindCardController("SafeHouse").Card.UnderLocation.Cards;
            IEnumerator coroutine1 = PlayCards(DecisionMaker, (Card c) => cardsUnderSafeHouse.Contains(c), false, true, null, null, true, null, "cards under Safe House");
            // ...and destroy 1 Victim card. 
            IEnumerator coroutine2 = base.SelectAndDestroyCard(base.DecisionMaker, new LinqCardCriteria((Card c) => c.IsVictim, "victim"), false);
            // Both coroutines are created before either runs, but iterators do nothing until
            // started, so the play finishes before the destroy begins; a victim just played from
            // under the Safe House can therefore be the one destroyed.
            if(base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine1);
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine1);
                this.GameController.ExhaustCoroutine(coroutine2);
                yield return null;
            }
            yield break;
        }
    }
}

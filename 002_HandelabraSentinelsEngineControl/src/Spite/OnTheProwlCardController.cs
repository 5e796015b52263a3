/*
 * When played, has the decision maker destroy one Victim card, then reveals Spite's deck for one
 * Victim card to play.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public class OnTheProwlCardController : CardController
    {
        public OnTheProwlCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator coroutine1 = base.SelectAndDestroyCard(base.DecisionMaker, new LinqCardCriteria((Card c) => c.IsVictim, "victim"), false);
            IEnumerator coroutine2 = RevealCards_PlayCard_ReturnNonMatchingCards(base.TurnTaker.Deck, (Card c) => c.IsVictim, 1, "victim cards", true, true);
            // The destroy runs to completion before the reveal starts, so the newly played Victim
            // is never the one destroyed.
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

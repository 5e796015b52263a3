/*
 * When played, hands the villain deck and a relic predicate to
 * RevealCards_PlayCard_ReturnNonMatchingCards, with H - 1 as the count.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Apostate
{
	public class ProfaneSummonsCardController : CardController
	{
        public ProfaneSummonsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        public override System.Collections.IEnumerator Play()
        {
            // With H of 4 the count is 3. "relic" is the text that describes a matching card, and
            // the three booleans are passed as they stand.
            IEnumerator reveal = base.RevealCards_PlayCard_ReturnNonMatchingCards(TurnTaker.Deck, (Card c) => c.IsRelic, this.H - 1,
                "relic", true, true, false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(reveal);
            }
            else
            {
                base.GameController.ExhaustCoroutine(reveal);
                yield return null;
            }
        }
    }
}

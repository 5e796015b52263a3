/*
 * When played, this card runs SearchForCards for mechanical golem cards, passing 0 and 5 as its
 * numeric arguments, and then draws one card for the hero.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class RobotReclamationCardController : CardController
    {
        public RobotReclamationCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override IEnumerator Play()
        {
            IEnumerator search = base.SearchForCards(this.HeroTurnTakerController, false, true, 0, 5, new LinqCardCriteria((Card c) => c.IsMechanicalGolem, "mechanical golem"));
            IEnumerator draw = base.DrawCard(this.HeroTurnTakerController.HeroTurnTaker);

            // The search is started before the draw in both branches, so the draw happens only
            // after the search has finished.
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(search);
                yield return GameController.StartCoroutine(draw);
            }
            else
            {
                GameController.ExhaustCoroutine(search);
                GameController.ExhaustCoroutine(draw);
                // In this branch both coroutines are run to completion one after the other, and
                // the single null yield keeps the method an iterator.
                yield return null;
            }

            yield break;
        }
    }
}

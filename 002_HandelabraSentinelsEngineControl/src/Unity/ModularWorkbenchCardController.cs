/*
 * Playing this card does nothing. Its power asks the hero to discard one card, and if a card
 * really reached the trash, the hero plays a mechanical golem card from hand; otherwise a message
 * explains why nothing is played.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class ModularWorkbenchCardController : CardController
    {
        public ModularWorkbenchCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            var storedResults = new List<SelectCardDecision>();
            // The discard here is not optional. Its decision is recorded in storedResults so the
            // next step can check it.
            IEnumerator coroutine = this.SelectAndDiscardCard(this.HeroTurnTakerController, false, null, storedResults);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }


            // The check requires a completed decision whose card now sits in the trash. A discard
            // that did not actually happen does not unlock the play.
            if (storedResults.Any((SelectCardDecision d) => d.Completed && d.SelectedCard != null && d.SelectedCard.Location == TurnTaker.Trash))
            {
                // The criteria limit the hand choice to mechanical golem cards.
                coroutine = SelectAndPlayCardFromHand(this.HeroTurnTakerController, false, null, (Card c) => c.IsMechanicalGolem, true, "mechanical golem cards");
            }
            else
            {
                // The message names the turn taker and replaces the play step, so both branches
                // feed a single coroutine into the shared run block below.
                coroutine = SendMessage(TurnTaker.Name + " did not discard a card, so no mechanical golem cards will be put into play.");
            }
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

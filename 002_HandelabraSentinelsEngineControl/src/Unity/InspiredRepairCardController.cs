/*
 * This card lets the hero optionally draw a card and optionally play a card from hand. It then
 * gives 3 HP, split among mechanical golem cards, in that order.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class InspiredRepairCardController : CardController
    {
        public InspiredRepairCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            //You may draw a card.
            IEnumerator coroutine = this.DrawCard(this.HeroTurnTakerController.HeroTurnTaker, true);

            //You may play a card.
            IEnumerator coroutine2 = this.SelectAndPlayCardFromHand(this.HeroTurnTakerController, true);

            //Gain 3 HP among Mechanical Golem cards in play.
            IEnumerator coroutine3 = base.GainHP(this.HeroTurnTakerController, (Card c) => c.IsMechanicalGolem, 3);

            // In Unity mode each step is started through the game controller and awaited in turn.
            // Otherwise ExhaustCoroutine drives each step directly, followed by a single yield.
            // Both paths keep the order draw, play, then heal.
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
                yield return base.GameController.StartCoroutine(coroutine2);
                yield return base.GameController.StartCoroutine(coroutine3);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                base.GameController.ExhaustCoroutine(coroutine2);
                base.GameController.ExhaustCoroutine(coroutine3);
                yield return null;
            }
            yield break;
        }
    }
}

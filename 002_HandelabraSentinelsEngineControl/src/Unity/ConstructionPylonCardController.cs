/*
 * Playing this card does nothing. Its power plays mechanical golem cards from the hero's hand and
 * then destroys the card itself, so the power can be used only once.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class ConstructionPylonCardController : CardController
    {
        public ConstructionPylonCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The filter lets only mechanical golem cards be chosen, and 2 is the number to play.
            IEnumerator coroutine = this.SelectAndPlayCardsFromHand(this.HeroTurnTakerController, 2, false, 0, (Card c) => c.IsMechanicalGolem, "mechanical golem cards", true, null);

            // The self-destruction runs after the golem plays. The card stays in play while its
            // own power resolves.
            IEnumerator dropCoroutine = DestroyCard(this.Card);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
                yield return base.GameController.StartCoroutine(dropCoroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                base.GameController.ExhaustCoroutine(dropCoroutine);
                yield return null;
            }
            yield break;
        }
    }
}

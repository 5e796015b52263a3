/*
 * Playing this card makes the decision maker destroy hero ongoing or equipment cards and then
 * villain cards. Each time the number is the count of crew cards in play plus one, and neither
 * step may be declined.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
    public class PlunderCardController : CardController
    {
        public PlunderCardController(Card card, TurnTakerController controller) : base(card, controller) { }

        public override IEnumerator Play()
        {
            // X is a function, not a stored number, so the count is taken again at each call. With
            // two crew in play, each step asks for 3 cards.
            Func<int> X = () => GameController.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsCrew, true).Count() + 1;

            // The hero destruction is built and driven to its end before the villain step is even
            // created.
            IEnumerator coroutine = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria((Card c) => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing or equipment", singular: false), X(), optional: false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }

            // Because X() is called here, after the first step has run, the count reflects the
            // board as that step left it.
            IEnumerator coroutine2 = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria((Card c) => c.IsVillain, "villain", singular: false), X(), optional: false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine2);
            }

            yield break;
        }
    }
}

/*
 * Two bounty card controllers that each sit next to a non-hero target and reward the hero side
 * once that card goes away. Each constructor sets NextToCardCriteria, and AddTriggers registers
 * one trigger through AddIfTheCardThatThisCardIsNextToLeavesPlayDestroyThisCardTrigger, handing it
 * a reward coroutine. KillOnSight's reward posts a message, then has its hero draw three cards.
 * TheWholeGang's reward posts a message, then lets its hero select and destroy a target with 4 or
 * fewer HP. Every step either runs as a Unity coroutine or is exhausted directly, depending on
 * UseUnityCoroutines.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Controller.ChronoRanger;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class KillOnSightCardController : BountyCardController
    {
        public KillOnSightCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // This card can only be placed next to a non-hero target
            this.NextToCardCriteria = ((Card c) => !c.IsHero && c.IsTarget);
        }

        public override void AddTriggers()
        {
            // The iterator is created here, but its body does not run until it is enumerated.
            this.AddIfTheCardThatThisCardIsNextToLeavesPlayDestroyThisCardTrigger(ShowMessageAndDrawCards());
        }

        private IEnumerator ShowMessageAndDrawCards()
        {
            var coroutine = this.SendMessage(this.Card.Title + " causes " + this.TurnTaker.Name + " to draw 3 cards.", Priority.Low, null, showCardSource: true);
            // With Unity coroutines the message is started and awaited. Otherwise ExhaustCoroutine
            // is called on it, then null is yielded. In both cases the draw starts only after
            // this.
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // The hero turn taker controller draws 3 cards.
            coroutine = base.DrawCards(this.HeroTurnTakerController, 3, false, false, null, true);
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }

    public class TheWholeGangCardController : BountyCardController
    {
        public TheWholeGangCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            // This card can only be placed next to a non-hero target
            this.NextToCardCriteria = ((Card c) => !c.IsHero && c.IsTarget);
        }

        public override void AddTriggers()
        {
            this.AddIfTheCardThatThisCardIsNextToLeavesPlayDestroyThisCardTrigger(ShowMessageAndDestroyTarget());
        }

        private IEnumerator ShowMessageAndDestroyTarget()
        {
            var coroutine = this.SendMessage(this.Card.Title + " allows " + this.TurnTaker.Name + " to destroy a target with 4 or fewer HP.", Priority.Low, null, showCardSource: true);
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // HitPoints must be 4 or less: a target at 4 HP qualifies, one at 5 does not.
            coroutine = this.SelectAndDestroyCard(this.HeroTurnTakerController, new LinqCardCriteria(c => c.IsTarget && c.HitPoints <= 4, "targets with 4 or fewer HP", false, false),
                true, null);
            if (base.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}

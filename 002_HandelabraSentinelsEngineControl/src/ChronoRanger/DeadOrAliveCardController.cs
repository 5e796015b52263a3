/*
 * A bounty that attaches to a non-hero target. The base class does the attaching and only then
 * calls AddTriggers. While the card stays in play, its owner's character card regains 1 HP at the
 * start of each of the owner's turns. When the target leaves play, a message is shown, the hero
 * draws one card, and this card is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class DeadOrAliveCardController : BountyCardController
    {

        public DeadOrAliveCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            NextToCardCriteria = (Card c) => !c.IsHero && c.IsTarget;
        }

        public override void AddTriggers()
        {
            //At the start of your turn, your character gains 1 HP.
            //When the target leaves play, draw a card and destroy this card.
            AddStartOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => base.GainHP(this.CharacterCard, 1), TriggerType.GainHP);

            // The iterator is created here, when the triggers are added, but its body only runs
            // when the leave-play response enumerates it.
            AddIfTheCardThatThisCardIsNextToLeavesPlayDestroyThisCardTrigger(ShowMessageAndDrawCards());
        }

        /// <summary>
        /// Sends the message before the draw. When Unity coroutines are off, each step is run to
        /// the end with ExhaustCoroutine before the next one starts, so the two steps never
        /// interleave.
        /// </summary>
        private IEnumerator ShowMessageAndDrawCards()
        {
            IEnumerator coroutine = SendMessage($"{Card.Title} causes { TurnTaker.Name } to draw a card.");
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            coroutine = DrawCard(HeroTurnTaker);
            if (base.UseUnityCoroutines)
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

/*
 * Registers two turn triggers on this card, both limited to its own turn taker. At the end of that
 * turn, if any non-character hero card is in play, the engine finds the hero with the most cards
 * in play, and that hero's controller picks one of their own non-character cards to destroy;
 * otherwise a low-priority message is shown. At the start of that turn, if at least H eligible
 * hero cards are in play, the decision maker is offered a yes/no to destroy H of them. This card
 * destroys itself only when the recorded destructions reach H. Each step runs as a coroutine to
 * completion before the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.MissInformation
{
    public class ThreatToThePresidentCardController : CardController
    {
        public ThreatToThePresidentCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Both triggers fire only on this card's own turn taker's turn, and the end-of-turn
        /// destruction and the start-of-turn escape work independently.
        /// </summary>
        public override void AddTriggers()
        {
            // At the end of your turn, the hero with the most cards in play destroys one of their non-character hero cards.
            base.AddEndOfTurnTrigger((TurnTaker tt) => tt == TurnTaker, (PhaseChangeAction phase) => MostCardsInPlayDestroysCards(phase), TriggerType.DestroyCard, null);

            // At the start of your turn, if there are at least {H} non-character hero cards in play, a player may destroy {H} of them. If {H} cards were destroyed this way, destroy this card.
            AddStartOfTurnTrigger((TurnTaker tt) => tt == TurnTaker, (PhaseChangeAction phase) => DestroyToDestroy(phase), new TriggerType[] { TriggerType.DestroyCard });
        }

        /// <summary>
        /// The in-play check comes first so the engine is not asked for a "most cards" hero when
        /// there is nothing to destroy; the message branch covers that case.
        /// </summary>
        private IEnumerator MostCardsInPlayDestroysCards(PhaseChangeAction phase)
        {
            if (FindCardsWhere(c => c.IsInPlay && c.IsHero && !c.IsCharacter).Count() > 0)
            {
                List<TurnTaker> storedResults = new List<TurnTaker>();
                IEnumerator coroutine = this.FindHeroWithMostCardsInPlay(storedResults);
                if (UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
                // If nothing was stored, no card is destroyed.
                TurnTaker most = storedResults.FirstOrDefault();
                if (most != null)
                {
                    // The choice goes to the controller of the hero found, and the filter admits
                    // only cards owned by that hero that are not character cards.
                    coroutine = this.SelectAndDestroyCard(this.FindHeroTurnTakerController(most.ToHero()), new LinqCardCriteria((Card c) => c.Owner == most && !c.IsCharacter, $"non-character hero cards owned by {most.Name}"), false);
                    if (UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                }
            }
            else
            {
                IEnumerator coroutine = base.SendMessage("There are no non-character hero cards in play for " + this.Card.Title + " to destroy.", Priority.Low);
                if (UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }

        private IEnumerator DestroyToDestroy(PhaseChangeAction phase)
        {
            // One criteria object serves both the count and the selection, so the threshold and
            // the choosable cards agree; cards lying under other cards are excluded.
            LinqCardCriteria cardCriteria = new LinqCardCriteria((Card c) => c.IsInPlayAndNotUnderCard && c.IsHero && !c.IsCharacter, "non-character hero", true);
            // Example: with H = 4 and three eligible cards, the yes/no is skipped and only the
            // medium-priority message is sent.
            if (FindCardsWhere(cardCriteria).Count() >= this.H)
            {
                List<YesNoDecision> storedResults = new List<YesNoDecision>();
                // The prompt carries H as its amount, cannot be cancelled, and has allowAutoNo
                // set.
                IEnumerator coroutine = this.MakeYesNoAmountDecision(this.DecisionMaker, SelectionType.DestroyCard, this.H, canBeCancelled: false, allowAutoNo: true, storedResults);
                if (UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
                if (this.DidPlayerAnswerYes(storedResults))
                {
                    List<DestroyCardAction> storedResultsDestroy = new List<DestroyCardAction>();
                    coroutine = this.SelectAndDestroyCards(this.DecisionMaker, cardCriteria, new int?(this.H), false, null, null, storedResultsDestroy);
                    if (UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                    // Self-destruction needs the recorded destructions to reach H; if, say, H = 3
                    // but only two destroy actions succeed, this card stays in play.
                    if (this.DidDestroyCards(storedResultsDestroy, new int?(this.H), null))
                    {
                        coroutine = this.DestroyCard(card: base.Card);
                        if (UseUnityCoroutines)
                        {
                            yield return base.GameController.StartCoroutine(coroutine);
                        }
                        else
                        {
                            base.GameController.ExhaustCoroutine(coroutine);
                            yield return null;
                        }
                    }
                }
            }
            else
            {
                IEnumerator coroutine = base.SendMessage("There are not enough non-character hero cards in play to destroy " + this.Card.Title + ".", Priority.Medium);
                if (UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }
    }
}

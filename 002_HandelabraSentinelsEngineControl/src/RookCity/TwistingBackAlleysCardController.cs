/*
 * Reduces damage to villain targets by 1 and, at the end of its owner's turn, offers a yes/no
 * choice to play the top card of both the villain and environment decks. Both plays record into
 * one shared list, and the card destroys itself only if that list ends with two cards; otherwise
 * it sends a message naming which side did not play. The yes/no result list and the played-card
 * list are the only state passed between steps, all within one response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller.RookCity;
using RookCity = Handelabra.Sentinels.Engine.Controller.RookCity;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.RookCity
{
	public class TwistingBackAlleysCardController : CardController
    {
        public TwistingBackAlleysCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Play has no effect of its own; everything comes from the triggers.
            yield return null;
        }

        public override void AddTriggers()
        {
            // Damage to any villain target drops by 1, so a 4-damage hit becomes 3.
            this.AddReduceDamageTrigger((DealDamageAction dd) => dd.Target.IsVillain, new int?(1), null);
            //At the end of the environment turn, you may play the top card of the villain deck and the environment deck. If two cards are played this way, destroy this one.
            base.AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.PlayCardsToDestroyResponse), new TriggerType[]
            {
                TriggerType.PlayCard,
                TriggerType.DestroyCard
            }, null);
        }

        /// <summary>
        /// Runs in order: ask, play villain then environment, then destroy or explain; the
        /// phase-change argument is unused.
        /// </summary>
        private IEnumerator PlayCardsToDestroyResponse(PhaseChangeAction phaseChange)
        {
            List<YesNoDecision> storedResults = new List<YesNoDecision>();
            // The answer goes into storedResults, which DidPlayerAnswerYes reads only after the
            // decision has run.
            IEnumerator makeDecisionEnumerator = base.MakeYesNoDecision(base.DecisionMaker, SelectionType.PlayTopCardOfVillainDeckAndEnvironmentDeck, true, null, storedResults);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(makeDecisionEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(makeDecisionEnumerator);
                yield return null;
            }
            if (base.DidPlayerAnswerYes(storedResults))
            {
                // Both PlayTopCardOfDeck calls append to this list, the only record of how many
                // plays happened.
                List<Card> playedCards = new List<Card>();
                // The villain controller is looked up each time the response runs rather than
                // stored on the card.
                TurnTakerController ttc = this.GameController.FindVillainTurnTakerController();
                //play the top card of the villain deck
                makeDecisionEnumerator = base.PlayTopCardOfDeck(ttc, false, 1, false, playedCards, null, null, false, null);
                // Reassigning ttc does not affect the villain call, whose argument was already
                // passed when it was built.
                ttc = this.GameController.FindEnvironmentTurnTakerController();
                //play the top card of the environment deck
                IEnumerator makeDecisionEnumerator2 = base.PlayTopCardOfDeck(ttc, false, 1, false, playedCards, null, null, false, null);
                // The villain play is always started before the environment play in both branches.
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(makeDecisionEnumerator);
                    yield return base.GameController.StartCoroutine(makeDecisionEnumerator2);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(makeDecisionEnumerator);
                    base.GameController.ExhaustCoroutine(makeDecisionEnumerator2);
                    yield return null;
                }
                //if both card plays succeeded, destroy this card
                if (playedCards.Count<Card>() == 2)
                {//success!
                    // Reached only when both plays landed in playedCards.
                    makeDecisionEnumerator = base.DestroyCard(base.Card, false, null, null);

                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(makeDecisionEnumerator);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(makeDecisionEnumerator);
                        yield return null;
                    }
                }
                else
                {//failure!
                    string message = string.Empty;
                    // With one played card, its owner's IsVillain flag decides which side is named
                    // as not playing; a villain card means the environment missed.
                    if (playedCards.Count<Card>() == 1)
                    {
                        //define whose fault it is
                        if (playedCards.First<Card>().Owner.IsVillain)
                        {
                            message = "The environment did not play a card, so " + base.Card.Title + " will not be destroyed.";
                        }
                        else
                        {
                            message = "The villain did not play a card, so " + base.Card.Title + " will not be destroyed.";
                        }
                    }
                    else
                    {
                        // Covers a count of 0, or any count other than 1 or 2.
                        message = "Neither the villain nor the environment played a card, so " + base.Card.Title + " will not be destroyed.";
                    }
                    //report why this card stays
                    makeDecisionEnumerator = base.SendMessage(message, Priority.High, null, true);
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(makeDecisionEnumerator);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(makeDecisionEnumerator);
                        yield return null;
                    }
                }
            }
            // A No answer comes straight here, leaving the card in play with no message.
            yield break;
        }
	}
}

/*
 * Raises every hit whose source is an inmate by 1, and at the start of its owner's turn destroys
 * the agent with the most hit points. The start-of-turn response first counts agents in play. Only
 * when there is at least one does it ask the engine for the highest-HP agent through a results
 * list and destroy the first entry. Otherwise it posts a message to the players and destroys
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheBlock
{
    public class ImprisonedRogueCardController : CardController
    {
        public ImprisonedRogueCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // This checks the damage source, not the target, so an inmate hitting anything deals 1
            // more; for example, 2 becomes 3.
            AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource.IsInmate, 1, false);
            AddStartOfTurnTrigger(TurnTaker, DestroyAgentResponse, TriggerType.PhaseChange);
        }

        private IEnumerator DestroyAgentResponse(PhaseChangeAction p)
        {
            // Agents under another card don't count, so when only such agents exist the message
            // branch runs.
            int AgentsInPlay = FindCardsWhere((Card c) => c.IsAgent && c.IsInPlayAndNotUnderCard).Count();
            if (AgentsInPlay > 0)
            {
                // FindTargetWithHighestHitPoints reports its pick by adding to this list, so the
                // list is read only after that coroutine has run.
                List<Card> storedResults = new List<Card> { };
                IEnumerator highestHP = FindTargetWithHighestHitPoints(1, (Card c) => c.IsAgent, storedResults);
                //Find agent with highest HP
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(highestHP);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(highestHP);
                    yield return null;
                }
                //end of Find agent with highest HP
                if (storedResults.Count() > 0)
                {
                    // This is reached only when the search returned a card. Only the first entry
                    // is destroyed, so at most one agent goes per turn.
                    IEnumerator coroutine = DestroyCard(storedResults.First());
                    //Destroy that agent
                    if (base.UseUnityCoroutines)
                    {
                        yield return base.GameController.StartCoroutine(coroutine);
                    }
                    else
                    {
                        base.GameController.ExhaustCoroutine(coroutine);
                        yield return null;
                    }
                    //end of Destroy that agent
                }
            }
            else
            {
                // In this branch nothing is destroyed this turn.
                IEnumerator message = SendMessage("There are no Agents in play for Imprisoned Rogue to destroy.");
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(message);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(message);
                    yield return null;
                }
            }
            yield break;
        }

    }
}

/*
 * At the start of its owner's turn, the decision maker picks an environment card to destroy. The
 * criteria don't exclude this card, so it is a valid pick alongside the others.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    public class PassingTumbleweedCardController : CardController
    {
        public PassingTumbleweedCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(TurnTaker, DestroyCardsResponse, TriggerType.PhaseChange);
        }


        private IEnumerator DestroyCardsResponse(PhaseChangeAction phaseChange)
        {
            // The string "environment" is the description passed with the criteria, and
            // DecisionMaker is the one who chooses.
            IEnumerator destroyEnvironment = SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria((Card c) => c.IsEnvironment, "environment"));
            //Destroy an environment card
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroyEnvironment);
            }
            else
            {
                // Outside Unity, the selection runs fully before the single null yield.
                base.GameController.ExhaustCoroutine(destroyEnvironment);
                yield return null;
            }
            //end of Destroy environment card
            yield break;
        }
    }
}

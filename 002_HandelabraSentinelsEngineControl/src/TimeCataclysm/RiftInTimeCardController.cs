/*
 * Sets two triggers on its owner's turn. At the end, the inherited
 * PlayTheTopCardOfTheEnvironmentDeckResponse runs. At the start, the decision maker picks an
 * environment card to destroy; the criteria don't exclude this card, so it can choose to remove
 * itself.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    public class RiftInTimeCardController : CardController
    {
        public RiftInTimeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddEndOfTurnTrigger(TurnTaker, PlayTheTopCardOfTheEnvironmentDeckResponse, TriggerType.PlayCard);
            AddStartOfTurnTrigger(TurnTaker, DestroyCardsResponse, TriggerType.PhaseChange);
        }

        private IEnumerator DestroyCardsResponse(PhaseChangeAction phaseChange)
        {
            // This is the same selection as the passing tumbleweed's, built fresh at each start of
            // turn.
            IEnumerator destroyEnvironment = SelectAndDestroyCard(DecisionMaker, new LinqCardCriteria((Card c) => c.IsEnvironment, "environment"));
            //Destroy an environment card
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroyEnvironment);
            }
            else
            {
                base.GameController.ExhaustCoroutine(destroyEnvironment);
                yield return null;
            }
            //end of Destroy environment card
            yield break;
        }
    }
}

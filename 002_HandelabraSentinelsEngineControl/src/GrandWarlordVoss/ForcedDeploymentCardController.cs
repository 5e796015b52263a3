using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class ForcedDeploymentCardController : CardController
    {
        public ForcedDeploymentCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The card stays out for about one round: it destroys itself at its owner's next turn
        /// start, and its destruction plays the minions.
        /// </summary>
        public override void AddTriggers()
        {
            // When this card gets destroyed ...
            AddWhenDestroyedTrigger(DestroyResponse, TriggerType.PlayCard);                 // Play the minions from the villain trash.
            // At the start of your turn, destroy this card.
            AddStartOfTurnTrigger(TurnTaker, DestroyThisCardResponse, TriggerType.DestroyCard);
        }

        // When this card gets destroyed ...
        private IEnumerator DestroyResponse(DestroyCardAction destroy)
        {
            // Play the minions from the villain trash.
            IEnumerator e = PlayCardsFromLocation(
                TurnTaker.Trash,
                new LinqCardCriteria(c => c.IsMinion, "minion"),
                true,
                true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(e);
            }
            else
            {
                base.GameController.ExhaustCoroutine(e);
            }
            yield break;
        }
    }
}

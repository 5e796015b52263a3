/*
 * When played, destroys every inmate card through DestroyCards, and while in play raises damage
 * from agent sources by 1. At the end of its owner's turn it counts inmates in play. If any are
 * there it destroys itself; if none are, it stays and posts a message saying so.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheBlock
{
    public class LockDownCardController : CardController
    {
        public LockDownCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // DecisionMaker is passed as the deciding controller, and the criteria match every
            // inmate card.
            IEnumerator destroy = DestroyCards(this.DecisionMaker, (Card c) => c.IsInmate);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroy);
            }
            else
            {
                base.GameController.ExhaustCoroutine(destroy);
                yield return null;
            }
            yield break;
        }

        public override void AddTriggers()
        {
            // This matches the imprisoned rogue's boost but is keyed on agent damage sources, so
            // an agent's 2 damage becomes 3.
            AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource.IsAgent, 1, false);
            AddEndOfTurnTrigger(TurnTaker, DestroySelfResponse, TriggerType.PhaseChange);
        }

        private IEnumerator DestroySelfResponse(PhaseChangeAction p)
        {
            // The count is taken at end of turn, so inmates that arrive after the play-time sweep
            // are what make this card leave.
            int InmatesInPlay = FindCardsWhere((Card c) => c.IsInmate && c.IsInPlayAndNotUnderCard).Count();
            if (InmatesInPlay > 0)
            {
                IEnumerator destroySelf = DestroyCard(Card);
                //Destroy self
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(destroySelf);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(destroySelf);
                    yield return null;
                }
                //end of Destroy self
            }
            else
            {
                // When this branch runs, the card remains in play for another turn.
                IEnumerator message = SendMessage("There are no Inmates in play, so Lock Down is not destroyed.");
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

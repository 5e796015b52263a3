/*
 * An ongoing effect with a one-round lifetime. At the end of its owner's turn the decision maker
 * may play a card from hand and then use a power. At the start of the owner's next turn the card
 * destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public class SlipThroughTimeCardController : CheckPlatingCardController
    {
        public SlipThroughTimeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddEndOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(PlayAndPowerResponse), new TriggerType[]
            {
                TriggerType.PlayCard,
                TriggerType.UsePower
            }, null);
            // Self-destruction at the start of the owner's turn means the end-of-turn response
            // above fires at most once per time this card is in play.
            AddStartOfTurnTrigger(TurnTaker, (PhaseChangeAction p) => DestroyCard(Card, false, null, null), TriggerType.DestroyCard);
        }

        private IEnumerator PlayAndPowerResponse(PhaseChangeAction p)
        {
            // The play step fully resolves before the power is selected, so a card played here can
            // offer a power that is then usable.
            IEnumerator coroutine = SelectAndPlayCardFromHand(DecisionMaker, true, null, null, false, null);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            coroutine = SelectAndUsePower(DecisionMaker);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}

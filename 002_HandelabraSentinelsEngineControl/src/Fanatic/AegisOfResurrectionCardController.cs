/*
 * Keeps Fanatic's character card in the game when her hit points reach 0 or lower, either while
 * her card is about to be destroyed or right after damage has left her at 0 or below. Both
 * triggers share one response. That response cancels the pending destruction when there is one,
 * sets her to 10 hit points and then destroys this card, so each save uses up the card.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Fanatic
{
	public class AegisOfResurrectionCardController : CardController
	{
		public AegisOfResurrectionCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

        /// <summary>
        /// The destroy trigger runs Before, while the destruction can still be cancelled. The
        /// damage trigger runs After, once the hit points have already dropped.
        /// </summary>
        public override void AddTriggers()
        {
            /* When Fanatic would be reduced to 0 hit points: 
             * Restore her to 10 hit points. 
             * Destroy this card.
             */
            AddTrigger<DestroyCardAction>(d => d.CardToDestroy.Card == CharacterCard && CharacterCard.HitPoints <= 0,
                RestoreTo10HpResponse,
                new[] { TriggerType.CancelAction, TriggerType.GainHP, TriggerType.DestroyCard },
                TriggerTiming.Before);

            AddTrigger<DealDamageAction>(dd => dd.Target == CharacterCard && CharacterCard.HitPoints <= 0,
                RestoreTo10HpResponse,
                new[] { TriggerType.GainHP, TriggerType.DestroyCard },
                TriggerTiming.After);
        }

        private IEnumerator RestoreTo10HpResponse(GameAction action)
        {
            // Only the destroy path has an action to cancel. A damage action skips straight to
            // resetting hit points. Cancelling as a prevent effect keeps her card in play before
            // its hit points change.
            if (action is DestroyCardAction && (action as DestroyCardAction).CardToDestroy.Card == CharacterCard)
            {
                IEnumerator cancelE = CancelAction(action, isPreventEffect: true);
                if (UseUnityCoroutines)
                {
                    yield return GameController.StartCoroutine(cancelE);
                }
                else
                {
                    GameController.ExhaustCoroutine(cancelE);
                    yield return null;
                }
            }

            // This sets her hit points rather than healing her, so a card at -3 and a card at 0
            // both end at exactly 10.
            IEnumerator setHPE = SetHP(CharacterCard, 10);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(setHPE);
            }
            else
            {
                GameController.ExhaustCoroutine(setHPE);
                yield return null;
            }

            // This card is destroyed only after her hit points are set, as the cost of the save.
            IEnumerator destroyE = DestroyCard(Card);
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(destroyE);
            }
            else
            {
                GameController.ExhaustCoroutine(destroyE);
                yield return null;
            }
        }
	}
}

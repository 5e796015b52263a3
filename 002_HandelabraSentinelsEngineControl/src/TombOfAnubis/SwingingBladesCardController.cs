/*
 * At the start of its owner's turn, the card deals H − 2 melee damage to a chosen hero target, and
 * it destroys itself if that hit lands on its original target. At the end of the same owner's
 * turn, it deals 3 melee damage to every target. The self-destruct rule is a temporary trigger
 * that exists only while the start-of-turn damage runs.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
	public class SwingingBladesCardController : CardController
    {
        public SwingingBladesCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(TurnTaker, DealDamageOrDestroyThisCardResponse, TriggerType.DealDamage);
            AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }
        private IEnumerator DealDamageOrDestroyThisCardResponse(PhaseChangeAction phaseChange)
        {
            // This is registered before the damage so that it sees that hit. The OriginalTarget
            // check means a hit redirected to another target does not destroy the card.
            ITrigger temp = AddTrigger<DealDamageAction>((DealDamageAction dd) => dd.CardSource.Card == base.Card && dd.DidDealDamage && dd.OriginalTarget == dd.Target, (DealDamageAction dd) => DestroyCard(base.Card), TriggerType.DestroyCard, TriggerTiming.After);
            {
                // If H is 5, the amount is 3 melee damage; only hero cards may be selected.
                IEnumerator e = SelectTargetAndDealDamage(base.Card, this.H - 2, DamageType.Melee, true, false, (Card c) => c.IsHero);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(e);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(e);
                    yield return null;
                }
            }
            // Removing the trigger afterwards stops later damage from this card, such as the
            // end-of-turn hit, from destroying it.
            RemoveTrigger(temp);
        }
        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // Every target matches, including this card if it is a target.
            IEnumerator dealDamageM = DealDamage(Card, (Card card) => card.IsTarget, 3, DamageType.Melee, false);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamageM);
            }
            else
            {
                base.GameController.ExhaustCoroutine(dealDamageM);
                yield return null;
            }
        }
    }
}

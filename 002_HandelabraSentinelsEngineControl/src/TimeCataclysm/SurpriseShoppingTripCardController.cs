/*
 * While in play, answers each card play other than its own with 1 melee to each target. At the
 * start of its owner's turn, it destroys itself unconditionally.
 */
using System.Collections.Generic;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    public class SurpriseShoppingTripCardController : CardController
    {
        public SurpriseShoppingTripCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // This runs after the play resolves, and the CardToPlay check keeps this card's own
            // entry from setting off the damage. Three other plays in a turn mean three rounds of
            // 1 damage.
            AddTrigger((PlayCardAction p) => p.CardToPlay != Card, p => DealDamage(Card, (Card c) => c.IsTarget, 1, DamageType.Melee), TriggerType.DealDamage, TriggerTiming.After);
            AddStartOfTurnTrigger(TurnTaker, DestroyCardsResponse, TriggerType.PhaseChange);
        }


        private IEnumerator DestroyCardsResponse(PhaseChangeAction phaseChange)
        {
            // There is no condition, so the card lasts from its play until its owner's next start
            // of turn.
            IEnumerator destroySelf = DestroyCard(Card);
            //Destroy this card
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroySelf);
            }
            else
            {
                base.GameController.ExhaustCoroutine(destroySelf);
                yield return null;
            }
            //end of Destroy this card
            yield break;
        }
    }
}

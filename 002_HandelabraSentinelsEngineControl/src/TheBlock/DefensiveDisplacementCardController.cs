/*
 * While in play, reduces all damage dealt by 2. At the start of its owner's turn, it destroys
 * itself if no inmate card is in play and not under another card. The count is taken fresh at each
 * start of turn, so the card stays as long as at least one inmate is out.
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
    public class DefensiveDisplacementCardController : CardController
    {
        public DefensiveDisplacementCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The predicate accepts every DealDamageAction, so hits from any source to any target
            // are reduced. For example, a 3 damage hit becomes 1.
            AddReduceDamageTrigger((DealDamageAction dd) => true, 2, null);
            AddStartOfTurnTrigger(TurnTaker, DestroyThisCardResponse, TriggerType.DestroyCard);
        }

        private IEnumerator DestroyThisCardResponse(PhaseChangeAction phaseChange)
        {
            // Inmates under another card are excluded, so one tucked under a card doesn't keep
            // this card in play.
            int InmatesInPlay = FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsInmate).Count();
            if (InmatesInPlay == 0)
            {
                IEnumerator destroySelf = DestroyCard(Card);
                //Destroy this Card
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(destroySelf);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(destroySelf);
                    yield return null;
                }
                //end of Destroy this Card
            }
            yield break;
        }
    }
}

/*
 * Keeps two effects while in play: every damage amount is reduced by 1, and at the start of its
 * turn each player draws a card, with this card destroying itself if no cards were drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    public class AtlanteanThroneRoomCardController : CardController
    {
        public AtlanteanThroneRoomCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The reduce predicate accepts every DealDamageAction, so the reduction is not restricted
        /// by source or target.
        /// </summary>
        public override void AddTriggers()
        {
            // Reduce all damage by 1.
            this.AddReduceDamageTrigger((DealDamageAction dd) => true, 1);

            // At the start of your turn, each player draws a card. If no cards were drawn, destroy this card.
            AddStartOfTurnTrigger((TurnTaker tt) => tt == TurnTaker, (PhaseChangeAction phaseChange) => DrawCardResponse(phaseChange), new TriggerType[] { TriggerType.DrawCard });
        }


        private IEnumerator DrawCardResponse(PhaseChangeAction phaseChange)
        {
            List<Card> storedResults = new List<Card>();
            // Each card actually drawn is collected in storedResults.
            IEnumerator draw = this.EachPlayerDrawsACard(storedResults: storedResults);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(draw);
            }
            else
            {
                base.GameController.ExhaustCoroutine(draw);
                yield return null;
            }

            // The count covers cards drawn by all players together: with three players where only
            // one draws, the count is 1 and the card stays, and only zero destroys it.
            if (storedResults.Count() == 0)
            {
                IEnumerator destroy = this.DestroyCard(base.Card);
                if (UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(destroy);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(destroy);
                    yield return null;
                }
            }
            yield break;
        }
    }
}

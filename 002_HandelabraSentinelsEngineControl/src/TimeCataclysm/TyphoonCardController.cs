/*
 * At the end of its owner's turn, each player moves one card from hand onto their own deck. At the
 * start of that turn, the card destroys itself when no other anomaly card is in play and not under
 * a card. The move step builds a destination list per hero turn taker, so each card goes to that
 * player's own deck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    public class TyphoonCardController : CardController
    {
        public TyphoonCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            this.AddEndOfTurnTrigger(this.TurnTaker, this.MoveCardResponse, TriggerType.MoveCard);
            AddStartOfTurnTrigger(TurnTaker, DestroyThisCardResponse, TriggerType.DestroyCard);
        }

        private IEnumerator MoveCardResponse(PhaseChangeAction phaseChange)
        {
            // Both counts are 1. The source is each player's hand, and the destination list holds
            // only that player's deck.
            IEnumerator move = EachPlayerMovesCards(1, 1, SelectionType.MoveCardOnDeck, new LinqCardCriteria((Card c) => c.IsInHand, "in hand"), htt => htt.Hand, htt => new List<MoveCardDestination>
            {
                new MoveCardDestination(htt.Deck)
            });
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(move);
            }
            else
            {
                base.GameController.ExhaustCoroutine(move);
                yield return null;
            }
            yield break;
        }

        private IEnumerator DestroyThisCardResponse(PhaseChangeAction phaseChange)
        {
            // The c != Card check excludes this card, so if it matches as an anomaly it cannot
            // keep itself in play. One other anomaly present keeps it; none destroys it.
            int num = base.FindCardsWhere(c => c.IsInPlayAndNotUnderCard && c.IsAnomaly && c != Card).Count();
            if (num == 0)
            {
                IEnumerator coroutine = base.DestroyCard(this.Card);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }
    }
}

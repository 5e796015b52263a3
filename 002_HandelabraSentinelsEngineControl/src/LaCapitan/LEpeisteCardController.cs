/*
 * At the start of its owner's turn, this card deals energy damage to the hero target with the
 * highest HP. The damage grows with the number of hero ongoing and equipment cards in play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
    public class LEpeisteCardController : CardController
    {
        public LEpeisteCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            this.AddStartOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
        }

        private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
        {
            // Counts hero cards that are in play, not under another card, and either ongoing or
            // equipment. Two ongoings plus one equipment give 3 damage, and none gives 0. The card
            // argument plays no part in the count.
            Func<Card, int?> X = (Card card) => (int?)GameController.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsHero && (c.IsOngoing || c.IsEquipment), true).Count();

            // The damage source is this card itself, not the villain character card.
            IEnumerator coroutine = DealDamageToHighestHP(Card, 1, (Card c) => c.IsHero, X, DamageType.Energy, optional: false);

            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }
            yield break;
        }


    }
}

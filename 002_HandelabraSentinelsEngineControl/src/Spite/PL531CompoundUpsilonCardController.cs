/*
 * While in play, this card raises damage dealt by its turn taker's CharacterCard by 1. At the
 * start of its owner's turn it returns hero ongoing or equipment cards to their players' hands.
 * Play does nothing, so both effects come from the triggers, and the start-of-turn trigger runs
 * ReturnCardsToPlayersHandsResponse.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public class PL531CompoundUpsilonCardController : DrugCardController
    {
        public PL531CompoundUpsilonCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // Only damage whose source is exactly the CharacterCard is raised; other cards of the
            // same turn taker are not matched.
            base.AddIncreaseDamageTrigger((DealDamageAction dd) => (dd.DamageSource == this.CharacterCard), 1);
            base.AddStartOfTurnTrigger(base.TurnTaker, ReturnCardsToPlayersHandsResponse, TriggerType.MoveCard);
            return;
        }

        private IEnumerator ReturnCardsToPlayersHandsResponse(PhaseChangeAction action)
        {
            // The count is H - 2, so H = 4 gives 2 cards and H = 2 gives 0. The criteria match
            // hero cards that are ongoing or equipment.
            IEnumerator coroutine = base.SelectAndReturnCardsToPlayersHands(DecisionMaker, base.H - 2, (Card c) => c.IsHero && (c.IsOngoing || c.IsEquipment), false, null, null, "hero ongoing or equipment cards");
            // Under Unity the coroutine is awaited; otherwise it is exhausted synchronously before
            // yielding once.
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
    }
}

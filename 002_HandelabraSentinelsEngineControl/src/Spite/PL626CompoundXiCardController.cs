/*
 * A drug card that punishes any use of a power. After each UsePowerAction, Spite's character card
 * deals 2 Toxic damage to the character card of the owner of the card whose power was used. That
 * owner also discards the top 5 cards of their deck.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
    public class PL626CompoundXiCardController : DrugCardController
    {
        public PL626CompoundXiCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // The predicate accepts every power use, whoever owns the power.
            AddTrigger<UsePowerAction>((UsePowerAction p) => true, DealDamageAndDiscardFromDeckResponse, new TriggerType[] 
            {
                TriggerType.DealDamage,
                TriggerType.DiscardCard
            }, TriggerTiming.After);
        }

        private IEnumerator DealDamageAndDiscardFromDeckResponse(UsePowerAction usePower)
        {
            // ...the hero using the power takes 2 Toxic Damage... 
            IEnumerator coroutine1 = DealDamage(CharacterCard, usePower.Power.CardController.Card.Owner.CharacterCard, 2, DamageType.Toxic);
            // ...and discards the top 5 cards of their deck.
            IEnumerator coroutine2 = DiscardCardsFromTopOfDeck(GameController.FindTurnTakerController(usePower.Power.CardController.Card.Owner), 5);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine1);
                yield return base.GameController.StartCoroutine(coroutine2);
            }
            else
            {
                this.GameController.ExhaustCoroutine(coroutine1);
                this.GameController.ExhaustCoroutine(coroutine2);
                yield return null;
            }
            yield break;
        }
    }
}

/*
 * While in play, raises damage dealt by the villain character card by 1. After each completed
 * device destruction, it has that character deal 2 energy damage to every card the criteria
 * accept.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class ChargedAttacksCardController : CardController
    {
        public ChargedAttacksCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // Ambuscade's damage is increased by 1.
            AddIncreaseDamageTrigger((DealDamageAction dd) =>  dd.DamageSource == CharacterCard, 1);

            // When a device is destroyed, Ambuscade deals all targets 2 energy damage.
            AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.CardToDestroy.Card.IsDevice && d.WasCardDestroyed, DealDamageEverywhereResponse, TriggerType.DealDamage, TriggerTiming.After);
        }

        /// <summary>
        /// Fires only after a destruction whose card is a device and whose WasCardDestroyed is
        /// true, so destructions that don't go through trigger nothing.
        /// </summary>
        private IEnumerator DealDamageEverywhereResponse(DestroyCardAction destroyCard)
        {
            // The criteria return true for every card, so villain targets are not excluded.
            // Because the source is the character card, the increase trigger turns this 2 into 3.
            IEnumerator coroutine = DealDamage(CharacterCard, (Card c) => true, 2, DamageType.Energy);
            // Under Unity the damage runs as a started coroutine; otherwise ExhaustCoroutine
            // finishes it before yielding.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(coroutine);
            }
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}

/*
 * Keeps a card in play that answers fire damage to the hero's character card. After such damage
 * lands, it posts a message and lets the player deal the same amount as cold damage to a chosen
 * target. AddTriggers registers the after-damage trigger, CounterDamageResponse is its response,
 * and Play adds no effect of its own.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
    public class IsothermicTransducerCardController : CardController
    {
        public IsothermicTransducerCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Fires only after fire damage has actually landed on this character card, and only
            // while that card is not about to be destroyed. Undealt damage or another damage type
            // leaves it silent.
            AddTrigger((DealDamageAction dealDamage) => !WillBeDestroyed(this.CharacterCard) && dealDamage.Target == this.CharacterCard && dealDamage.DamageType == DamageType.Fire && dealDamage.DidDealDamage, CounterDamageResponse, TriggerType.DealDamage, TriggerTiming.After, ActionDescription.DamageTaken);
        }

        public IEnumerator CounterDamageResponse(DealDamageAction dealDamage)
        {
            IEnumerator message = base.GameController.SendMessageAction(this.Card.Title + " reacts!", Priority.Medium, this.GetCardSource(), default(IEnumerable<Card>), false);

            // The cold amount mirrors the fire amount taken, so 4 fire damage leads to a choice of
            // target for 4 cold damage.
            IEnumerator dealDamageEnumerator = base.SelectTargetAndDealDamage(this.CharacterCard, dealDamage.Amount, DamageType.Cold, false, false, null, null, null, false, false, null, null, false, null);

            // The message is shown before the damage selection in either coroutine mode.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(message);
                yield return base.GameController.StartCoroutine(dealDamageEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(message);
                base.GameController.ExhaustCoroutine(dealDamageEnumerator);
                yield return null;
            }
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
    }
}

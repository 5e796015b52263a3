/*
 * One-shot card that deals damage by lowest HP when it enters play, then destroys itself at the
 * end of its owner's turn.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.RookCity
{
    public class FallingStatuaryCardController : CardController
    {
        public FallingStatuaryCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // play: deal projectile damage to a target chosen by lowest HP
            IEnumerator coroutine = DealDamageToLowestHP(Card, 2, (Card c) => true, 3, DamageType.Projectile, true);

            // Under Unity the coroutine is awaited; otherwise ExhaustCoroutine finishes it
            // synchronously first.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // This yield runs after either branch, so the method always yields once more before it
            // ends.
            yield return null;
        }

        /// <summary>
        /// Because the card destroys itself, its play damage is its only lasting effect.
        /// </summary>
        public override void AddTriggers()
        {
            // end of turn: destroy this card
            base.AddEndOfTurnTrigger(TurnTaker, DestroyThisCardResponse, TriggerType.DestroyCard);
        }
    }
}

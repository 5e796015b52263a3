/*
 * When played, deals lightning damage from its owner's character card to villain targets. The
 * amount is one more than the number of mechanical golems in play, and the card shows that count
 * as a notice.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class PoweredShockWaveCardController : CardController
    {
        public PoweredShockWaveCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria(c => c.IsMechanicalGolem, "mechanical golem"));
        }

        public override IEnumerator Play()
        {
            // The lambda computes the amount, so with two golems in play each villain target takes
            // 3 damage.
            IEnumerator coroutine = DealDamage(CharacterCard, (Card c) => c.IsVillain, (Card target) => GetNumberOfMechanicalGolemsInPlay() + 1, DamageType.Lightning, false, false);
            // Under Unity the work runs as a started coroutine; otherwise it is run to completion
            // immediately.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
            }
        }

        private int GetNumberOfMechanicalGolemsInPlay()
        {
            // Golems lying under another card are left out of the count.
            return GameController.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsMechanicalGolem).Count();
        }
    }
}

/*
 * Resolves a hero card in three steps. The character card deals damage to one selected target,
 * then the hero draws a card, then plays a card from hand. The three coroutines are built first
 * and then run in that fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class EyeOnThePrizeCardController : CardController
    {
        public EyeOnThePrizeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            //{ChronoRanger} deals 1 target 1 projectile damage.
            IEnumerator damage = this.SelectTargetAndDealDamage(base.CharacterCard, 1, DamageType.Projectile, true, false, null, null, null, false, false, null, null, false, null);
            //Draw a card.
            IEnumerator draw = this.DrawCard(this.HeroTurnTakerController.HeroTurnTaker, true, null);
            //Play a card.
            IEnumerator play = this.SelectAndPlayCardFromHand(this.HeroTurnTakerController, true, null, null, false, null);
            // Under Unity each step is yielded in turn, so the engine can wait for player choices
            // between steps. Otherwise ExhaustCoroutine drains each step to completion, and a
            // single null is yielded so the method still produces a value.
            if (UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(damage);
                yield return this.GameController.StartCoroutine(draw);
                yield return this.GameController.StartCoroutine(play);
            }
            else
            {
                this.GameController.ExhaustCoroutine(damage);
                this.GameController.ExhaustCoroutine(draw);
                this.GameController.ExhaustCoroutine(play);
                yield return null;
            }
            yield break;
        }
    }
}

/*
 * Defines two Ra cards whose effects are fire damage dealt by the character card. Inferno chains
 * two damage selections and uses the results of the first to keep the second from choosing the
 * same target. Living Conflagration deals a small hit on play, and its power deals a smaller hit
 * followed by a card draw. Every engine call is a coroutine that is either yielded to Unity or
 * exhausted in place, and each one finishes before the next starts.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
    public class InfernoCardController : CardController
    {
        public InfernoCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // Receives the DealDamageAction records from the first selection. The second
            // selection's criteria reads this list later, after the first coroutine has finished.
            List<DealDamageAction> targets = new List<DealDamageAction>();
            IEnumerator damageE = SelectTargetAndDealDamage(this.CharacterCard, 3, DamageType.Fire, false, false, null, null, targets, false, false, null, null, false, null);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(damageE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(damageE);
                yield return null;
            }

            // The criteria excludes any card recorded as a target in the list. So if the first 3
            // fire damage hit one target, the second selection can pick any other target but not
            // that one. The numbers 1 and 5 are passed to the helper as given.
            IEnumerator damage2E = SelectTargetsAndDealDamage(this.CharacterCard, 1, DamageType.Fire, 5, false, 0, false, false, false, (Card card) => (from d in targets select d.Target).Contains(card) == false, null, null, null, null, false, null);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(damage2E);
            }
            else
            {
                this.GameController.ExhaustCoroutine(damage2E);
                yield return null;
            }
        }
    }
    public class LivingConflagrationCardController : CardController
    {
        public LivingConflagrationCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator damageE = this.SelectTargetAndDealDamage(this.CharacterCard, 2, DamageType.Fire, false, false, null, null, null, false, false, null, null, false, null);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(damageE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(damageE);
                yield return null;
            }
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The power deals 1 fire damage instead of the 2 dealt on play, then draws a card.
            IEnumerator damageE = this.SelectTargetAndDealDamage(this.CharacterCard, 1, Model.DamageType.Fire, false, false, null, null, null, false, false, null, null, false, null);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(damageE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(damageE);
                yield return null;
            }
            // The turn taker is cast to HeroTurnTaker for DrawCard, and the draw runs only after
            // the damage coroutine is done.
            IEnumerator drawE = base.DrawCard((base.TurnTaker as HeroTurnTaker), true);
            if (this.UseUnityCoroutines)
            {
                yield return this.GameController.StartCoroutine(drawE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(drawE);
                yield return null;
            }
            yield break;
        }
    }
}

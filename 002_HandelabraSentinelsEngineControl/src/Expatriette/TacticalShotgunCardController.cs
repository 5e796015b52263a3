/*
 * A gun card whose power has the hero's character card deal one heavy projectile hit to a single
 * chosen target, with the step started through Unity or exhausted right away.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class TacticalShotgunCardController : GunCardController
    {
        public TacticalShotgunCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController, 1)
        {
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // Unlike the multi-target guns, this power picks one target and deals 4 projectile
            // damage to it, with the character card as the source, so modifiers on that card
            // apply.
            IEnumerator coroutine = this.SelectTargetAndDealDamage(CharacterCard, 4, DamageType.Projectile);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}

/*
 * A gun card whose power has the hero's character card deal projectile damage to targets chosen
 * through the base selection helper. Like every step in these controllers, the damage coroutine is
 * either handed to Unity's scheduler or run to completion on the spot.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class AssaultRifleCardController : GunCardController
    {
        public AssaultRifleCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController, 1)
        {
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The arguments ask for 2 projectile damage against 3 selected targets, with the
            // character card as the source, so boosts or reductions tied to that card apply.
            IEnumerator coroutine = this.SelectTargetsAndDealDamage(CharacterCard, 2, DamageType.Projectile, 3);
            // Without Unity coroutines, ExhaustCoroutine finishes the whole damage step before the
            // single null is yielded, so the power is done when this method resumes.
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

/*
 * A power that makes two separate damage selections from the character card. The first deals 2
 * projectile damage to one target, and the second deals 1 projectile damage to one target.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public class RocketPunchCardController : CardController
    {
        public RocketPunchCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The index argument is not read, so every power index resolves the same way.
        /// </summary>
        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator coroutine = this.SelectTargetAndDealDamage(base.CharacterCard, 2, DamageType.Projectile, false, false, null, null, null, false, false, null, null, false, null);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            // This is a separate selection started after the first finishes. Its fourth argument
            // is true where the first passes false.
            coroutine = this.SelectTargetAndDealDamage(base.CharacterCard, 1, DamageType.Projectile, true, false, null, null, null, false, false, null, null, false, null);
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

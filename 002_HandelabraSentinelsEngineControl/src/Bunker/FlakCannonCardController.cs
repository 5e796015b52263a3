/*
 * Equipment for the hero: playing it does nothing, and its power lets the player pick one target
 * for 3 projectile damage from the hero character card.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class FlakCannonCardController : CardController
    {
        public FlakCannonCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) {}

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int i = 0)
        {
            IEnumerator dealDamageE = SelectTargetAndDealDamage(this.CharacterCard, 3, DamageType.Projectile);
            // The same coroutine is either handed to Unity to step through or run to completion
            // synchronously, followed by one yielded null.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
            yield break;
        }
    }
}

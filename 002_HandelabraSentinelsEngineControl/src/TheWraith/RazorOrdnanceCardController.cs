/*
 * Equipment for the hero: playing it does nothing, and its power lets the player choose one target
 * for 3 projectile damage from the hero character card.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class RazorOrdnanceCardController : CardController
    {
        public RazorOrdnanceCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) {}

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator dealDamageE = SelectTargetAndDealDamage(CharacterCard, 3, DamageType.Projectile);
            // Under Unity the damage is yielded as a coroutine; otherwise it is run synchronously
            // and one null is yielded afterwards.
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamageE);
            }
            else
            {
                this.GameController.ExhaustCoroutine(dealDamageE);
                yield return null;
            }
            yield break;
        }
    }
}

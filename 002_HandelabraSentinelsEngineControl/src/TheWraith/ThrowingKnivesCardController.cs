/*
 * Card whose play does nothing; its power deals 1 projectile damage from the hero character card
 * to selected targets, with 3 passed as the number of targets.
 */
using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class ThrowingKnivesCardController : CardController
    {
        public ThrowingKnivesCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) {}

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The trailing false and 0 are passed straight to the selection helper.
            IEnumerator dealDamageE = SelectTargetsAndDealDamage(CharacterCard, 1, DamageType.Projectile, 3, false, 0);
            // Under Unity the damage is yielded as a coroutine; otherwise it is run synchronously
            // and one null is yielded.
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

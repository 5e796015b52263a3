/*
 * A gun card whose power sprays the board, with the character card dealing 1 projectile damage to
 * each target that is not a hero. The damage step is started through Unity or exhausted right
 * away, depending on UseUnityCoroutines.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class SubmachineGunCardController : GunCardController
    {
        public SubmachineGunCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController, 1)
        {
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // The predicate leaves out every hero card, so allies are never hit. No player picks
            // targets here, because every matching target is damaged.
            IEnumerator coroutine = this.DealDamage(CharacterCard, (Card c) => !c.IsHero, 1, DamageType.Projectile);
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

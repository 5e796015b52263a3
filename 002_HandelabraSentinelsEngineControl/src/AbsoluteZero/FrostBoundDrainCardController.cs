/*
 * Plays a card that has the hero's character card deal 3 cold damage to one chosen non-hero
 * target, then deal 3 fire damage to itself.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;


namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
    public class FrostBoundDrainCardController : CardController
    {
        public FrostBoundDrainCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator dealDamageOther = SelectTargetAndDealDamage(CharacterCard, 3, DamageType.Cold, false, false, (Card card) => !card.IsHero);
            // The fire damage to itself is queued second, so the cold hit on the chosen target
            // resolves first in both branches below.
            IEnumerator dealDamageSelf = DealDamage(CharacterCard, CharacterCard, 3, DamageType.Fire);

            // This either yields to the Unity coroutine runner or runs each enumerator to
            // completion in place, and both branches keep the same order.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(dealDamageOther);
                yield return base.GameController.StartCoroutine(dealDamageSelf);
            }
            else
            {
                base.GameController.ExhaustCoroutine(dealDamageOther);
                base.GameController.ExhaustCoroutine(dealDamageSelf);
                yield return null;
            }
            yield break;
        }
    }
}

/*
 * Plays a card that first deals 2 fire damage from the hero's character card to itself, then 3
 * fire damage from it to the non-hero targets the predicate selects.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class ExternalCombustionCardController : CardController
    {
        public ExternalCombustionCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator selfDamageEnumerator = DealDamage(CharacterCard, CharacterCard, 2, DamageType.Fire);
            // Hero cards are filtered out, so this wave skips the character card that was just
            // damaged.
            IEnumerator dealDamageEnumerator = DealDamage(CharacterCard, (Card c) => !c.IsHero, 3, DamageType.Fire);

            // The self damage resolves before the outward damage in both branches.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(selfDamageEnumerator);
                yield return base.GameController.StartCoroutine(dealDamageEnumerator);
            }
            else
            {
                base.GameController.ExhaustCoroutine(selfDamageEnumerator);
                base.GameController.ExhaustCoroutine(dealDamageEnumerator);
                yield return null;
            }
            yield break;
        }
    }
}

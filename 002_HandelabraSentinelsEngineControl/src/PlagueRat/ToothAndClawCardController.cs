/*
 * Card effect that makes the villain character card deal 3 toxic damage to the lowest-HP hero
 * target, then 5 melee damage to the highest-HP hero target. Afterwards it plays a card matching
 * "Infection" from the villain's deck, with no shuffle.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.PlagueRat
{
    public class ToothAndClawCardController : CardController
    {
        public ToothAndClawCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            IEnumerator lowestDamage = DealDamageToLowestHP(this.CharacterCard, 1, (Card c) => c.IsHero, 3, DamageType.Toxic);
            IEnumerator highestDamage = DealDamageToHighestHP(this.CharacterCard, 1, (Card c) => c.IsHero, 5, DamageType.Melee);
            // In both branches the toxic hit resolves before the melee hit, so the melee target is
            // picked after the first damage has landed.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(lowestDamage);
                yield return base.GameController.StartCoroutine(highestDamage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(lowestDamage);
                base.GameController.ExhaustCoroutine(highestDamage);
                // In non-Unity mode, one yield follows both synchronously resolved hits.
                yield return null;
            }

            // The third argument here is false, where the toxic-only card passes true.
            IEnumerator playCardCoroutine = this.PlayCardFromLocation(this.TurnTaker.Deck, "Infection", false, null, false, true);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(playCardCoroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(playCardCoroutine);
            }
        }
    }
}

/*
 * Playing this power card does nothing; its power runs three select-a-target-and-damage steps in a
 * row, for 2, 2 and 1 projectile damage from the hero character. All three steps share one list of
 * stored decisions, and the later steps read it to exclude targets already picked.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class GrenadeLauncherCardController : CardController
    {
        //==============================================================
        // Bunker deals up to 3 targets 2, 2 and 1 projectile damage.
        //==============================================================

        public GrenadeLauncherCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        /// <summary>
        /// Empty on purpose: the card's whole effect lives in UsePower.
        /// </summary>
        public override IEnumerator Play()
        {
            yield break;
        }

        public override IEnumerator UsePower(int index = 0)
        {
            // Bunker deals 1 target 2 projectile damage
            List<SelectCardDecision> targets = new List<SelectCardDecision>();
            // targets collects each SelectCardDecision as it resolves, and the exclusion lambdas
            // below capture this same list, so they read it at selection time rather than when the
            // enumerators are built.
            var firstDamage = SelectTargetAndDealDamage(this.CharacterCard, 2, DamageType.Projectile, storedResults: targets);
            
            // a second target 2 projectile damage
            var secondDamage = SelectTargetAndDealDamage(this.CharacterCard, 2, DamageType.Projectile, true, false, (Card c) => !targets.Select((SelectCardDecision d) => d.SelectedCard).Contains(c), targets);
            
            // and a third target 1 projectile damage (2, 2 and 1).
            var thirdDamage = SelectTargetAndDealDamage(this.CharacterCard, 1, DamageType.Projectile, true, false, (Card c) => !targets.Select((SelectCardDecision d) => d.SelectedCard).Contains(c), targets);

            // Each selection must finish before the next one starts so that earlier picks are
            // already in targets; for example, if the first picks card A and the second picks B,
            // the third can choose neither A nor B.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(firstDamage);
                yield return base.GameController.StartCoroutine(secondDamage);
                yield return base.GameController.StartCoroutine(thirdDamage);
            }
            else
            {
                base.GameController.ExhaustCoroutine(firstDamage);
                base.GameController.ExhaustCoroutine(secondDamage);
                base.GameController.ExhaustCoroutine(thirdDamage);
            }
            yield break;
        }
    }
}

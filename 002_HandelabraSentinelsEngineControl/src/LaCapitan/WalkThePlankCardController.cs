/*
 * Played as a villain one-shot. The villain character deals 3 projectile damage to the hero
 * character with the highest HP. The damage call's callback then applies follow-ups to that hero.
 * It stops the hero's owner from using powers until the villain's next turn starts. It also lets
 * the villain deal fire damage scaled by the guns in play, and blocks the owner's use-power phase
 * for the same span.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
    public class WalkThePlankCardController : CardController
    {
        public WalkThePlankCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // HeroCannotDealDamageStatusEffect is passed as the per-damage callback. It receives
            // the resulting DealDamageAction, and its target check re-confirms the hit card.
            IEnumerator coroutine = this.DealDamageToHighestHP(base.CharacterCard, 1, (Card c) => c.IsCharacter && c.IsHero, 3, DamageType.Projectile, false, false, null, 1, new Func<DealDamageAction, IEnumerator>(this.HeroCannotDealDamageStatusEffect), null);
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

        private IEnumerator HeroCannotDealDamageStatusEffect(DealDamageAction dd)
        {
            // Both follow-up effects are keyed to dd.Target.Owner. That is the turn taker whose
            // character was hit, not whoever made the selection.
            if (dd.Target.IsHero && dd.Target.IsCharacter)
            {
                CannotUsePowersStatusEffect cannotPower = new CannotUsePowersStatusEffect();
                cannotPower.TurnTakerCriteria.IsSpecificTurnTaker = dd.Target.Owner;
                // Expiry is tied to the villain's turn (this.TurnTaker), so the effect lasts
                // through the hero's own turn.
                cannotPower.UntilStartOfNextTurn(this.TurnTaker);
                IEnumerator coroutine = this.AddStatusEffect(cannotPower, true);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }

                // X is a delegate, so the gun count is computed whenever the damage call invokes
                // it rather than fixed here. With two guns in play it yields 2.
                Func<int> X = () => (from c in this.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsGun)
                                    select c).Count<Card>();
                // Each hit is 2 fire damage. The 0 passed alongside X lets the selection end with
                // no targets, for example when X is 0.
                coroutine = this.SelectTargetsAndDealDamage(base.CharacterCard, (Card card) => new int?(2), DamageType.Fire, X, false, new int?(0), false, false, false, null, null, null, null, null, false, null);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
                // This second effect targets the UsePower phase of the same owner. It is added
                // after the fire damage, so it cannot affect that damage.
                PreventPhaseActionStatusEffect prevent = new PreventPhaseActionStatusEffect();
                prevent.ToTurnPhaseCriteria.Phase = new Phase?(Phase.UsePower);
                prevent.ToTurnPhaseCriteria.TurnTaker = dd.Target.Owner;
                prevent.UntilStartOfNextTurn(this.TurnTaker);
                coroutine = this.AddStatusEffect(prevent, true);
                if (base.UseUnityCoroutines)
                {
                    yield return base.GameController.StartCoroutine(coroutine);
                }
                else
                {
                    base.GameController.ExhaustCoroutine(coroutine);
                    yield return null;
                }
            }
            yield break;
        }
    }
}

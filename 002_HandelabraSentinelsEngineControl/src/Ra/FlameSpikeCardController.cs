/*
 * One-shot card controller that has Ra's character card deal 1 fire damage to a chosen target. It
 * then allows Ra's turn taker one extra use-power action this turn. The two steps run in that
 * order, each either yielded to Unity or exhausted in place.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
	public class FlameSpikeCardController : CardController
	{
        public FlameSpikeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            // “Ra deals 1 fire damage”
            IEnumerator damageE = SelectTargetAndDealDamage(CharacterCard, 1, DamageType.Fire);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damageE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damageE);
            }

            // and ra may use 1 additional power this turn
            IEnumerator additionalE = base.AdditionalPhaseActionThisTurn(this.TurnTaker, Model.Phase.UsePower, numberToAllow: 1);
            // The extra power is granted only after the damage has resolved, through
            // AdditionalPhaseActionThisTurn on the UsePower phase with numberToAllow 1.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(additionalE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(additionalE);
            }
            yield break;
        }
    }
}

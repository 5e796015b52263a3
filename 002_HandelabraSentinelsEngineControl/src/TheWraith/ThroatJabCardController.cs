/*
 * Has The Wraith deal 2 melee damage to one selected target, then passes the resulting damage
 * action to a response that keeps that target from dealing damage until the start of her next
 * turn.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class ThroatJabCardController : CardController
    {
        public ThroatJabCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The enumerator stored in destroy covers both the target selection and the damage, and
        /// the lambda forwards the DealDamageAction it receives to the inherited response.
        /// </summary>
        public override IEnumerator Play()
        {
            //"{TheWraith} deals 1 target 2 melee damage.",
            //"That target cannot deal damage until the start of your next turn."
            IEnumerator destroy = SelectTargetAndDealDamage(base.CharacterCard, 2, DamageType.Melee, false, false, null, null, null, false, false, null, 
                (DealDamageAction dd) => this.TargetsDealtDamageCannotDealDamageUntilTheStartOfNextTurnResponse(dd), false);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(destroy);
            }
            else
            {
                base.GameController.ExhaustCoroutine(destroy, null);
            }
            yield break;
        }
    }
}

/*
 * A power that has the hero pick one target for 1 toxic damage and hands the engine a response to
 * run on that damage, which reduces damage the damaged target deals by 1 until the start of this
 * hero's next turn.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class NeuroToxinDartThrowerCardController : CardController
    {
        public NeuroToxinDartThrowerCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {

        }

        //==============================================================
        // 1 Toxic damage. Damage dealt by the target affected by this
        // damage is reduced by 1 until the start of your next turn.
        //==============================================================
        public override IEnumerator UsePower(int index = 0)
        {
            IEnumerator e = SelectTargetAndDealDamage(CharacterCard, 1, DamageType.Toxic, true, false, null, null, null, false, false, null, ReduceDamageDealtByThatTargetBy1UntilTheStartOfYourNextTurnResponse);

            // The response belongs to the damage action, so the reduction lands on whichever
            // target the player picked rather than a fixed card.
            if (UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(e);
            }
            else
            {
                GameController.ExhaustCoroutine(e);
                yield return null;
            }
        }
    }
}

/*
 * One-shot card controller: when played, Ra's character card deals 5 fire damage to a target
 * picked through SelectTargetAndDealDamage.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
	public class FireBlastCardController : CardController
	{
		public FireBlastCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

        public override IEnumerator Play()
        {
            // “Ra deals 5 fire damage”
            IEnumerator damageE = SelectTargetAndDealDamage(CharacterCard, 5, DamageType.Fire);
            // UseUnityCoroutines chooses between yielding to the engine's coroutine runner and
            // running the damage to completion in place. Either way, the damage resolves before
            // Play ends.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(damageE);
            }
            else
            {
                base.GameController.ExhaustCoroutine(damageE);
            }
            yield break;
        }
	}
}

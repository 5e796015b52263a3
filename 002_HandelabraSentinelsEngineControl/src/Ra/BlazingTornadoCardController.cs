/*
 * Card controller with no play effect. Its power has Ra's character card deal 3 fire damage to a
 * target chosen through SelectTargetAndDealDamage.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ra
{
	public class BlazingTornadoCardController : CardController
	{
		public BlazingTornadoCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		/// <summary>
		/// Nothing happens on play; the damage comes only when the power is used.
		/// </summary>
		public override IEnumerator Play()
		{
            yield break;
		}

        public override IEnumerator UsePower(int index = 0)
        {
            // "Ra deals 3 fire damage" any target
            IEnumerator damageE = SelectTargetAndDealDamage(CharacterCard, 3, DamageType.Fire);
            // The same damage call is either yielded to Unity or exhausted in place.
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

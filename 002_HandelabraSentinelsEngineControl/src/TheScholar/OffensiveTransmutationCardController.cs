using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.TheScholar
{
	/// <summary>
	/// One target takes 2 infernal damage; the response delegate runs for each target that damage
	/// is dealt to, not for the whole card.
	/// </summary>
	public class OffensiveTransmutationCardController : CardController
	{
		public OffensiveTransmutationCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
        }

        public override IEnumerator Play()
        {
            // "{TheScholar} deals 1 target 2 infernal damage. Targets dealt damage this way cannot deal damage until the start of their next turn."
            IEnumerator coroutine = SelectTargetAndDealDamage(base.CharacterCard, 2, DamageType.Infernal, false, false, null, null, null, false, false, null, new Func<DealDamageAction, IEnumerator>(TargetsDealtDamageCannotDealDamageUntilTheStartOfNextTurnResponse), false, null);
            // Unity steps the coroutine; otherwise it runs to completion here, before the single
            // null is yielded.
            if (base.UseUnityCoroutines)
            {
                // Play the coroutine
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                // Exhaust the coroutine and return null
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
            yield break;
        }
    }
}

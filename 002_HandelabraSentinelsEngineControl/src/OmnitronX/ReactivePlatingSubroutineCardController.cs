/*
 * Hits back after the character card takes damage of a type a plating card currently reduces: the
 * character card picks a target and deals it 2 damage of that same type. The trigger filter
 * decides when this fires, and the response coroutine does the hitting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
	public class ReactivePlatingSubroutineCardController : CheckPlatingCardController
	{
		public ReactivePlatingSubroutineCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
            base.ShowDamageTypeReductionSpecialString();
		}
		public override void AddTriggers()
		{
			// Fires only if damage was actually dealt, the character card is not about to be
			// destroyed, and the reduced-type list is non-null and holds the incoming type.
			this.AddTrigger<DealDamageAction>((DealDamageAction dd) => !base.WillBeDestroyed(this.CharacterCard) && dd.Target == this.CharacterCard && dd.DidDealDamage && (GetDamageTypesCurrentlyReducedByAPlatingCard() != null && base.GetDamageTypesCurrentlyReducedByAPlatingCard().Contains(dd.DamageType)), this.DealDamageBackResponse, TriggerType.DealDamage, TriggerTiming.After, ActionDescription.Unspecified, false, true, null);
		}
        private IEnumerator DealDamageBackResponse(DealDamageAction dd)
        {
            if (base.UseUnityCoroutines)
            {
                // Reuses dd.DamageType, so a reduced fire hit is answered with 2 fire.
                yield return base.GameController.StartCoroutine(base.SelectTargetAndDealDamage(base.CharacterCard, 2, dd.DamageType, false, false, null, null, null, false, false, null, null, false, null));
            }
            else
            {
                base.GameController.ExhaustCoroutine(base.SelectTargetAndDealDamage(base.CharacterCard, 2, dd.DamageType, false, false, null, null, null, false, false, null, null, false, null));
            }
            yield break;
        }
    }
}

/*
 * While in play, this card adds 1 to any damage whose source is a villain, so 3 becomes 4.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.WagnerMarsBase
{
	public class VillainousWeaponryCardController : Handelabra.Sentinels.Engine.Controller.CardController
	{
		public VillainousWeaponryCardController(Card card, TurnTakerController turnTakerController):base(card, turnTakerController)
		{

		}

		public override void AddTriggers()
		{
			// Increase damage dealt by villain targets by 1.
			AddIncreaseDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource.IsVillain, 1);
		}

		/// <summary>
		/// Only yields once and ends; the trigger registered in AddTriggers carries the card's
		/// whole effect.
		/// </summary>
		public override IEnumerator Play()
		{
			//No Play action as per card description
			yield return null;
			yield break;
		}
	}
}

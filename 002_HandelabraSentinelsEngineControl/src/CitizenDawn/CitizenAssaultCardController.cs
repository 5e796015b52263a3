/*
 * A villain card that attacks heroes every turn and pairs with the CitizenBattery card. At the end
 * of its owner's turn it deals 1 melee damage to each hero target. Any damage whose source is this
 * card rises by 1 while CitizenBattery is in play and not under another card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class CitizenAssaultCardController : CardController
	{
		private string CITIZEN_BATTERY_IDENTIFIER = "CitizenBattery";

		public CitizenAssaultCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			base.AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DealDamageResponse), TriggerType.DealDamage);
			// The Battery check runs for each damage action, so the boost applies only while that
			// card is out. Example: with Battery in play, each hero takes 2 damage from the
			// end-of-turn attack instead of 1.
			base.AddTrigger<DealDamageAction>((DealDamageAction dealDamage) => dealDamage.DamageSource == base.Card && GameController.IsCardInPlayAndNotUnderCard(CITIZEN_BATTERY_IDENTIFIER), new Func<DealDamageAction, IEnumerator>(this.IncreaseDamageResponse), TriggerType.IncreaseDamage, TriggerTiming.Before, ActionDescription.Unspecified);
		}

		private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
		{
			IEnumerator dealDamageE = this.DealDamage(base.Card, (Card card) => card.IsHero, 1, DamageType.Melee);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(dealDamageE);
				yield break;
			}
			base.GameController.ExhaustCoroutine(dealDamageE);
			yield return null;
		}

		private IEnumerator IncreaseDamageResponse(DealDamageAction dealDamage)
		{
			IEnumerator increaseE = this.IncreaseDamage(dealDamage, 1, false);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(increaseE);
				yield break;
			}
			base.GameController.ExhaustCoroutine(increaseE);
			yield return null;
		}
	}
}

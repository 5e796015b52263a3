/*
 * A villain card that pairs with CitizenAssault. At the end of its owner's turn it deals 3 energy
 * damage to the hero target with the highest HP. Any damage sourced from this card rises by 2
 * while CitizenAssault is in play and not under another card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class CitizenBatteryCardController : CardController
	{
		private string CITIZEN_ASSAULT_IDENTIFIER = "CitizenAssault";

		public CitizenBatteryCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			base.AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DealDamageResponse), TriggerType.DealDamage);
			base.AddTrigger<DealDamageAction>((DealDamageAction d) => d.DamageSource == base.Card && GameController.IsCardInPlayAndNotUnderCard(CITIZEN_ASSAULT_IDENTIFIER), new Func<DealDamageAction, IEnumerator>(this.IncreaseDamageResponse), TriggerType.IncreaseDamage, TriggerTiming.Before, ActionDescription.Unspecified);
		}

		private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
		{
			// The 1 before the predicate asks for a single target. Example: with CitizenAssault in
			// play, the 3 energy damage is raised to 5, because the increase trigger below fires
			// before the damage is dealt.
			IEnumerator damage = DealDamageToHighestHP(base.Card, 1, (Card c) => c.IsHero, 3, DamageType.Energy, false, false, default(List<DealDamageAction>), 1);

			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(damage);
				yield break;
			}
			base.GameController.ExhaustCoroutine(damage);
			yield return null;
		}

		private IEnumerator IncreaseDamageResponse(DealDamageAction dealDamage)
		{
			IEnumerator increaseE = IncreaseDamage(dealDamage, 2, false);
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

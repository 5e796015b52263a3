/*
 * Runs this citizen's end-of-villain-turn attack. It first hits the lowest-HP hero target for 1
 * melee, then hits each hero target for 1 more if the Sweat citizen is in play. A separate
 * before-damage trigger adds 1 to every hit this card deals while the Tears citizen is in play, so
 * all of these hits grow together. Each step is a coroutine that either runs through Unity or is
 * drained at once, in the order written.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class CitizenBloodCardController : CardController
	{
		private string CITIZEN_SWEAT_IDENTIFIER = "CitizenSweat";
		private string CITIZEN_TEARS_IDENTIFIER = "CitizenTears";

		public CitizenBloodCardController(Card card, TurnTakerController turnTakerController)
		: base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			// At the end of the villain turn, {CitizenBlood} deals the hero with the lowest HP 1 melee damage.
			base.AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
			//If {CitizenTears} is in play, damage dealt by {CitizenBlood} is increased by 1.
			AddTrigger<DealDamageAction>((DealDamageAction dealDamage) => dealDamage.DamageSource == Card
				&& GameController.IsCardInPlayAndNotUnderCard(CITIZEN_TEARS_IDENTIFIER), IncreaseDamageResponse, TriggerType.IncreaseDamage, TriggerTiming.Before);
		}

		public override IEnumerator Play()
		{
			// When this card enters play, nothing happens.
			yield return null;
		}

		private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
		{
			IEnumerator damage = this.DealDamageToLowestHP(this.Card, 1, (Card c) => c.IsHero, 1, DamageType.Melee);
			if (base.UseUnityCoroutines)
				yield return this.GameController.StartCoroutine(damage);
			else
			{
				// Without Unity coroutines the first hit is drained to completion here, so it
				// fully resolves before the Sweat check and the second round of damage.
				this.GameController.ExhaustCoroutine(damage);
				yield return null;
			}

			bool sweatInPlay = GameController.IsCardInPlayAndNotUnderCard(CITIZEN_SWEAT_IDENTIFIER);
			if (sweatInPlay)
			{
				IEnumerator message = GameController.SendMessageAction("Citizen Sweat is in play, so Citizen Blood deals each hero 1 melee damage.",
				Priority.Medium, GetCardSource(), null, false);
				if (base.UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(message);
				}
				else
				{
					this.GameController.ExhaustCoroutine(message);
					yield return null;
				}

				IEnumerator dealDamageE = DealDamage(Card, (Card card) => card.IsHero, 1, DamageType.Melee);

				if (base.UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(dealDamageE);
				}
				else
				{
					this.GameController.ExhaustCoroutine(dealDamageE);
					yield return null;
				}
			}
		}
		private IEnumerator IncreaseDamageResponse(DealDamageAction dealDamage)
		{
			IEnumerator increaseE = IncreaseDamage(dealDamage, 1);
			if (base.UseUnityCoroutines)
				yield return this.GameController.StartCoroutine(increaseE);
			else
			{
				this.GameController.ExhaustCoroutine(increaseE);
				yield return null;
			}
			yield break;
		}
	}
}

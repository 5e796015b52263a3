using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	/// <summary>
	/// Villain citizen that shields other villain targets. It leaves play once Citizen Dare
	/// arrives.
	/// </summary>
	public class CitizenTruthCardController : CardController
	{
		private const string CITIZEN_DARE_IDENTIFIER = "CitizenDare";

		public CitizenTruthCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		/// <summary>
		/// Immunity excludes this card, so it only gets the 1-point reduction.
		/// </summary>
		public override void AddTriggers()
		{
			//Other villain targets are immune to damage.
			AddTrigger<DealDamageAction>(dealDamage => dealDamage.Target.IsVillain && dealDamage.Target != this.Card, ImmuneToDamageResponse, TriggerType.ImmuneToDamage, TriggerTiming.Before);
			//Damage dealt to {CitizenTruth} is reduced by 1.
			AddReduceDamageTrigger(dealDamage => dealDamage.Target == this.Card, 1);
			//After {CitizenDare} enters play, {CitizenTruth} deals the hero with the highest HP 3 {DamageType.Melee} damage. 
			// Then {CitizenTruth} destroys itself.
			AddTrigger<PlayCardAction>((PlayCardAction playCard) => playCard.CardToPlay.Identifier == CITIZEN_DARE_IDENTIFIER, DealDamageAndDestroyResponse,
			new TriggerType[] { TriggerType.DealDamage, TriggerType.DestroyCard }, TriggerTiming.After);
		}

		public override IEnumerator Play()
		{
			// When this card enters play, nothing happens.
			yield return null;
		}

		/// <summary>
		/// The damage resolves before this card destroys itself. The trigger fires on any play of
		/// Citizen Dare.
		/// </summary>
		private IEnumerator DealDamageAndDestroyResponse(PlayCardAction playCard)
		{
			IEnumerator damage = this.DealDamageToHighestHP(Card, 1, (Card c) => c.IsHero, 3, DamageType.Melee);
			if (base.UseUnityCoroutines)
				yield return this.GameController.StartCoroutine(damage);
			else
			{
				this.GameController.ExhaustCoroutine(damage);
				yield return null;
			}
			// Then destroy this card.
			IEnumerator destroyE = DestroyThisCardResponse(playCard);
			if (base.UseUnityCoroutines)
				yield return this.GameController.StartCoroutine(destroyE);
			else
			{
				this.GameController.ExhaustCoroutine(destroyE);
				yield return null;
			}
		}
	}
}

/*
 * Makes the character card strike back: after a target deals it damage, it deals that source 3
 * lightning damage, at most once per source per turn, tracked by a card property keyed on the
 * source's identifier plus instance index, so two copies of one card count separately.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.BaronBlade
{
	public class BacklashFieldCardController : CardController
	{

		public BacklashFieldCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		/// <summary>
		/// The trigger is skipped once the game is over, when the character card is flipped and
		/// about to be destroyed, or when the source is not a target and cannot be hit back.
		/// </summary>
		public override void AddTriggers()
		{
			// Whenever Baron Blade is dealt damage, he deals the source of that damage 3 lightning damage (once per damage source).
			AddTrigger<DealDamageAction>((DealDamageAction d) => (!CharacterCard.IsFlipped || !WillBeDestroyed(CharacterCard)) && !GameController.IsGameOver && d.Target == this.CharacterCard && d.DamageSource.IsTarget && !HasBeenSetToTrueThisTurn(d.DamageSource.Identifier + d.DamageSource.InstanceIndex), DealDamageResponse, TriggerType.DealDamage, TriggerTiming.After, ActionDescription.DamageTaken);
		}

		public IEnumerator DealDamageResponse(DealDamageAction dealDamage)
		{
			// If the damage was fully prevented, nothing is marked, so that source can still set
			// the trigger off later that turn.
			if (dealDamage.DidDealDamage)
			{
				SetCardPropertyToTrueIfRealAction(dealDamage.DamageSource.Identifier + dealDamage.DamageSource.InstanceIndex);
				IEnumerator message = GameController.SendMessageAction("The Backlash Field reacts!", Priority.Medium, GetCardSource());
				IEnumerator dealDamageEnumerator = DealDamage(CharacterCard, dealDamage.DamageSource, 3, DamageType.Lightning);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(message);
					yield return GameController.StartCoroutine(dealDamageEnumerator);
				}
				else
				{
					GameController.ExhaustCoroutine(message);
					GameController.ExhaustCoroutine(dealDamageEnumerator);
					yield return null;
				}
			}
		}




	}
}

/*
 * Has the hero's character card deal itself 2 energy damage. Only if that damage actually reached
 * it does the hero get to select and use a power. storedResults carries the damage action from the
 * first step into that check.
 */
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;


namespace Handelabra.Sentinels.Engine.Controller.TheArgentAdept
{
	public class PolyphoricFlareCardController : CardController
	{
		public PolyphoricFlareCardController (Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			List<DealDamageAction> storedResults = new List<DealDamageAction> ();
			IEnumerator dealDamage = this.DealDamage (CharacterCard, base.CharacterCard, 2, DamageType.Energy, false, false, false, null, storedResults, null);
			if (base.UseUnityCoroutines) {
				yield return base.GameController.StartCoroutine (dealDamage);
			} else {
				base.GameController.ExhaustCoroutine (dealDamage);
				yield return null;
			}

			// If the damage was prevented or otherwise did not reach the character card, the power
			// step is skipped.
			if (this.DidIntendedTargetTakeDamage (storedResults, this.CharacterCard)) {
				IEnumerator selectAndUse = base.SelectAndUsePower (base.HeroTurnTakerController, true, null, null);
				if (base.UseUnityCoroutines) {
					yield return base.GameController.StartCoroutine (selectAndUse);
				} else {
					base.GameController.ExhaustCoroutine (selectAndUse);
					yield return null;
				}
			}
		}
	}
}

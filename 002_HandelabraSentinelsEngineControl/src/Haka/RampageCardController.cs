/*
 * Resolves the card's play effect as two damage passes from the hero's character card, in order.
 * First, 5 melee damage goes to every target that is not a hero. Then 2 melee damage goes to every
 * hero target. Each pass finishes through the coroutine runner before the next one starts.
 */
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
	public class RampageCardController : Handelabra.Sentinels.Engine.Controller.CardController
	{
		public RampageCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			IEnumerator dealDamageE;

			//  Haka deals each non-hero target 5 {Melee} damage.
			dealDamageE = DealDamage(this.CharacterCard, (Card card) => !card.IsHero, 5, DamageType.Melee);
			if (UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				this.GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}
			// Haka deals each hero target 2 {Melee} damage.
			dealDamageE = DealDamage(this.CharacterCard, (Card card) => card.IsHero, 2, DamageType.Melee);
			// The hero filter is the exact opposite of the first one, so every target matches only
			// one of the two passes.
			if (UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				this.GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}
			yield break;
		}
	}
}

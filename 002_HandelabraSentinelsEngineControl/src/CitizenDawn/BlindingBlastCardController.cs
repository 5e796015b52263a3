/*
 * Resolves a one-shot villain card. The villain character card deals 2 energy damage to each hero
 * target, then every player discards cards, and each step finishes before the next one starts.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class BlindingBlastCardController : CardController
	{
		public BlindingBlastCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
        {
			//2 energy damage to each hero target
			IEnumerator dealDamageE = this.DealDamage(base.CharacterCard, (Card card) => card.IsHero, 2, DamageType.Energy);
			// Both engine modes are handled here. With Unity coroutines the damage is yielded to
			// StartCoroutine; otherwise ExhaustCoroutine drives it at this point, so the discards
			// never begin partway through the damage.
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}

			//Each player discards 2 cards.
			IEnumerator e = EachPlayerDiscardsCards(2, 2);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(e);
			}
			else
			{
				base.GameController.ExhaustCoroutine(e);
				yield return null;
			}
			yield break;
		}
	}
}

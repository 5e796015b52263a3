using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
	/// <summary>
	/// Hero ongoing card that hits every non-hero target each turn.
	/// </summary>
	public class ElectricalStormCardController : CardController
	{
		public ElectricalStormCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			// At the start of this turn taker's turn, {Tempest} deals 1 Lightning damage to each non-hero target.
			AddStartOfTurnTrigger(TurnTaker, DealDamageResponse, TriggerType.DealDamage);
		}

		public override IEnumerator Play()
		{
			// When this card enters play, nothing happens.
			yield return null;
		}

		/// <summary>
		/// !IsHero takes in villain and environment targets alike. This runs at the start of this
		/// card owner's turn, not the villain's.
		/// </summary>
		private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
		{
			IEnumerator dealDamageE = DealDamage(CharacterCard, (Card card) => !card.IsHero, 1, DamageType.Lightning);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	/// <summary>
	/// Villain citizen that boosts damage to hero targets. It leaves play once Citizen Truth
	/// arrives.
	/// </summary>
	public class CitizenDareCardController : CardController
	{
		private const string CITIZEN_TRUTH_IDENTIFIER = "CitizenTruth";

		public CitizenDareCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		/// <summary>
		/// This applies to damage from any source, hero damage included.
		/// </summary>
		public override void AddTriggers()
		{
			//All damage dealt to hero targets is increased by 1.
			AddIncreaseDamageTrigger(dealDamage => dealDamage.Target.IsHero, 1);

			//After {CitizenTruth} enters play, {CitizenDare} deals each hero 1 irreducible {DamageType.Psychic} damage. 
			//Then {CitizenDare} destroys itself.
			AddTrigger<PlayCardAction>((PlayCardAction playCard) => playCard.CardToPlay.Identifier == CITIZEN_TRUTH_IDENTIFIER, DealDamageAndDestroyResponse, 
			new TriggerType[]{TriggerType.DealDamage, TriggerType.DestroyCard}
				, TriggerTiming.After);
		}

		public override IEnumerator Play()
		{
			// When this card enters play, nothing happens.
			yield return null;
		}

		/// <summary>
		/// The damage comes before self-destruction, so this card's own +1 trigger is still active
		/// while it deals its 1 irreducible psychic damage to each hero card.
		/// </summary>
		private IEnumerator DealDamageAndDestroyResponse(PlayCardAction playCard)
		{
			IEnumerator damageE = DealDamage(Card, (Card card) => card.IsHero, 1, DamageType.Psychic, true);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(damageE);
			}
			else
			{
				GameController.ExhaustCoroutine(damageE);
				yield return null;
			}
			// Then destroy this card.
			IEnumerator destroyE = DestroyThisCardResponse(playCard);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(destroyE);
			}
			else
			{
				GameController.ExhaustCoroutine(destroyE);
				yield return null;
			}
			yield break;
		}
	}
}

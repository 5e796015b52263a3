/*
 * One-shot that has the hero character deal 4 lightning damage to a chosen target, then has its
 * player pick ongoing cards to destroy.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
	public class BallLightningCardController : CardController
	{
		public BallLightningCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			// {Tempest} deals a target 4 Lightning damage.
			IEnumerator damage = SelectTargetAndDealDamage(CharacterCard, 4, DamageType.Lightning);
			// Destroy up to 2 Ongoing cards.
			IEnumerator destroy = SelectAndDestroyCards(HeroTurnTakerController, new LinqCardCriteria(c => c.IsOngoing, "ongoing", true, false), 2, false, 0);

			// Both coroutines are built up front but run one after the other, so the damage fully
			// resolves before any ongoing card is chosen.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(damage);
				yield return GameController.StartCoroutine(destroy);
			}
			else
			{
				GameController.ExhaustCoroutine(damage);
				GameController.ExhaustCoroutine(destroy);
				yield return null;
			}
		}
	}
}

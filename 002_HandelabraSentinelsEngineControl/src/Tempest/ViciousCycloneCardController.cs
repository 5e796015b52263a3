using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Linq;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.Tempest
{
	public class ViciousCycloneCardController : Handelabra.Sentinels.Engine.Controller.CardController
	{
		public ViciousCycloneCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
			// Triggers are added only once the card has been played, so the start-of-turn damage
			// cannot fire before this card is next to a target.
			AllowAddingTriggersBeforePlay = false;
		}

		public override void AddTriggers()
		{
			// At the start of the environment turn, discard up to 3 cards. The target next to this card is dealt 1 projectile damage for each card discarded this way.
			AddStartOfTurnTrigger(TurnTaker, DiscardAndDealDamageResponse, new TriggerType[]
			{
				TriggerType.DiscardCard,
				TriggerType.DealDamage
			});

			// If the card this card is next to leaves play, destroy this card.
			AddIfTheCardThatThisCardIsNextToLeavesPlayDestroyThisCardTrigger();
		}

		public override IEnumerator Play()
		{
			// Put this card next to a target.
			IEnumerator nextE = SelectCardAndMoveThisCardNextToIt((Card c) => c.IsTarget, null, true);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(nextE);
			}
			else
			{
				GameController.ExhaustCoroutine(nextE);
				yield return null;
			}
			yield break;
		}

		private IEnumerator DiscardAndDealDamageResponse(PhaseChangeAction phaseChange)
		{
			// At the start of the environment turn, discard up to 3 cards. The target next to this card is dealt 1 projectile damage for each card discarded this way.
			List<SelectCardDecision> storedResults = new List<SelectCardDecision>();
			// Up to 3 cards, with none required. A player who discards nothing causes no damage.
			IEnumerator discard = SelectAndDiscardCards(HeroTurnTakerController, 3, false, 0, storedResults);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(discard);
			}
			else
			{
				GameController.ExhaustCoroutine(discard);
				yield return null;
			}

			// Only completed decisions that selected a card are counted, so skipped choices add
			// nothing. For example, 2 discards give two separate 1-damage hits, not one hit of 2.
			int numberDiscarded = storedResults.Count((SelectCardDecision d) => d.Completed && d.SelectedCard != null);

			for (int i = 0; i < numberDiscarded; i++)
			{
				// The target is the owner card of this card's location, which is the card it was
				// placed next to.
				IEnumerator damage = DealDamage(CharacterCard, Card.Location.OwnerCard, 1, DamageType.Projectile);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(damage);
				}
				else
				{
					GameController.ExhaustCoroutine(damage);
					yield return null;
				}
			}
			yield break;
		}
	}
}

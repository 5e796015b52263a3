/*
 * Resolves this card's play in two ordered steps. First the decision maker selects and destroys
 * H-1 hero ongoing or equipment cards. Then the lowest-HP villain target deals H-2 infernal damage
 * to the character card of each hero who still has such a card in play. The second step reads the
 * board only after the first has finished, so heroes who lost all their ongoing and equipment
 * cards escape the damage.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
	public class AncientMagicksCardController : CardController
	{
		public AncientMagicksCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		public override IEnumerator Play()
		{
			//Destroy H-1 hero ongoing or equipment cards.
			IEnumerator coroutine = SelectAndDestroyCards(DecisionMaker, new LinqCardCriteria((Card c) => c.IsHero && (c.IsOngoing || c.IsEquipment), "hero ongoing or equipment", true, false), H - 1, false);
			// Both branches run the destruction to completion before going on, because the query
			// below must see the board after cards are removed.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			//The lowest HP villain target deals H-2 infernal damage to each hero that still has an ongoing or equipment card in play.
			IEnumerable<Card> heroesWithOngoingEquipment = from h in (from c in FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsHero && (c.IsOngoing || c.IsEquipment))
			                          select c.Owner.ToHero()).Distinct() select h.CharacterCard;
			// The LINQ set is lazy, so it is evaluated when the predicate runs, after the
			// destruction. Distinct turns a hero with two qualifying cards into one target. With H
			// at 4, one villain target deals 2 damage to each hero found.
			coroutine = DealDamage(null, (Card c) => heroesWithOngoingEquipment.Contains(c), H - 2, DamageType.Infernal, false, false, null, null, null, false, null, new TargetInfo(HighestLowestHP.LowestHP, 1, 1, c => c.IsVillain));
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			yield break;
		}
	}
}

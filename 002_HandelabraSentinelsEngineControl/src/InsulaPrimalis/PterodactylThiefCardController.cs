/*
 * At the start of its own turn this card destroys equipment cards, diverting every equipment
 * destroyed in that window under itself, then deals each hero card sonic damage equal to the count
 * of cards under it. Just before this card is destroyed, the cards under it go to their owners'
 * hands. A temporary trigger links the destroy run to the storage, and the constructor shows the
 * under-card count.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.InsulaPrimalis
{
	public class PterodactylThiefCardController : CardController
	{
		public PterodactylThiefCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
			this.SpecialStringMaker.ShowNumberOfCardsUnderCard(this.Card);
		}

		public override void AddTriggers()
		{
			TriggerType[] triggers = { TriggerType.DestroyCard, TriggerType.DealDamage };
			AddStartOfTurnTrigger(TurnTaker, DestroyAllEquipmentCardsResponse, triggers);
			AddTrigger<DestroyCardAction>(destroyCard => destroyCard.CardToDestroy.Card == this.Card,
																DestroyThisCardResponse, TriggerType.Other, TriggerTiming.Before);
		}

		private IEnumerator DestroyAllEquipmentCardsResponse(PhaseChangeAction phaseChange)
		{
			List<Card> destroyedCards = new List<Card>();
			// The location filter keeps cards already stored under this card from being picked for
			// destruction again.
			IEnumerator destroyCards = DestroyCards(DecisionMaker, c => c.IsEquipment && c.Location != this.Card.UnderLocation, false, destroyedCards);
			// This trigger lives only for the destroy run. Every equipment destruction in that
			// window is sent under this card.
			ITrigger destroyTrigger = AddTrigger<DestroyCardAction>(delegate(DestroyCardAction destroyCard) { return destroyCard.CardToDestroy.Card.IsEquipment; }, PutUnderThisCardResponse, TriggerType.MoveCard, TriggerTiming.Before);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(destroyCards);
			}
			else
			{
				GameController.ExhaustCoroutine(destroyCards);
				yield return null;
			}
			// Removing the trigger here limits the redirect to this run; X counts every card under
			// this card, including ones stored on earlier turns, so 2 older cards plus 3 new ones
			// gives 5 damage.
			GameController.RemoveTrigger(destroyTrigger);
			int X = this.Card.UnderLocation.Cards.Count();
            
            IEnumerator damage = DealDamage(this.Card, (Card c) => c.IsHero, X, DamageType.Sonic);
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

		private IEnumerator DestroyThisCardResponse(DestroyCardAction destroyCard)
		{
			// Each pass moves the current top card away, so the loop ends once the pile is empty;
			// with nothing under the card, nothing moves.
			while (this.Card.UnderLocation.Cards.Count() > 0)
			{
				Card card = this.Card.UnderLocation.TopCard;
				IEnumerator e = this.MoveCard(card, card.Owner.ToHero().Hand);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(e);
				}
				else
				{
					GameController.ExhaustCoroutine(e);
					yield return null;
				}
			}
		}

		private IEnumerator PutUnderThisCardResponse(DestroyCardAction destroyCard)
		{
			destroyCard.SetPostDestroyDestination(this.Card.UnderLocation);
			yield return null;
		}
	}
}

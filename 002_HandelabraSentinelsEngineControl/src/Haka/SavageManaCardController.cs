using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Linq;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.Haka
{
	public class SavageManaCardController : Handelabra.Sentinels.Engine.Controller.CardController
	{

		public SavageManaCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
			//Show how many cards are under this one
			base.SpecialStringMaker.ShowNumberOfCardsUnderCard(base.Card);
		}

		/// <summary>
		/// A card destroyed by any card whose owner is this turn taker counts, not only by Haka
		/// himself. The target must actually have been destroyed, since this trigger runs after
		/// destruction.
		/// </summary>
		public override void AddTriggers()
		{
			// When Haka destroys a target, put that target underneath this card.
			this.AddTrigger<DestroyCardAction>((DestroyCardAction destroy) => destroy.CardSource != null && destroy.CardToDestroy.CanBeDestroyed && destroy.WasCardDestroyed && destroy.CardSource.Card.Owner == base.TurnTaker && destroy.CardToDestroy.Card.IsTarget, this.PutUnderThisCardResponse, TriggerType.MoveCard, TriggerTiming.After);

			// When this card is destroyed or leaves play, return the cards from under this card to their owners' trashes.
			this.AddBeforeDestroyAction(this.ReturnCardsToOwnersTrashResponse);
			// This catches leaving play without being destroyed, before the move happens.
			// Destruction itself is handled by the before-destroy action above.
			this.AddTrigger<MoveCardAction>(moveCard => moveCard.CardToMove == this.Card && !moveCard.Destination.IsInPlay, ReturnCardsToOwnersTrashResponse, TriggerType.MoveCard, TriggerTiming.Before);
		}

		/// <summary>
		/// Every card under this one is destroyed and X doubles their count. For example, 3 cards
		/// give 6 toxic damage, and an empty pile gives 0.
		/// </summary>
		public override IEnumerator UsePower(int index = 0)
		{
			// Haka deals 1 target 2X toxic damage, where X is the number of cards destroyed from under this one.
			List<Model.Card> storedResults = new List<Card>();
			//Destroy cards under this one and keep track of how many were destroyed.
			IEnumerator destroyE = DestroyCards(this.DecisionMaker, (Card card) => card.Location == base.Card.UnderLocation, true, storedResults, false);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(destroyE);
			}
			else
			{
				GameController.ExhaustCoroutine(destroyE);
				yield return null;
			}

			//multiply by 2
			int X = storedResults.Count() * 2;
			IEnumerator dealDamageE = this.SelectTargetAndDealDamage(CharacterCard, X, DamageType.Toxic);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}

			yield break;
		}

		/// <summary>
		/// The player is asked only when the destroyed card's destination can still be changed. A
		/// "no" answer leaves the normal destination in place.
		/// </summary>
		private IEnumerator PutUnderThisCardResponse(DestroyCardAction destroyCard)
		{
			// When Haka destroys a target, put that target underneath this card (unless an effect states the target would be returned to its owner's deck or played instead of being destroyed).
			if (destroyCard.PostDestroyDestinationCanBeChanged)
			{

				//Make decision
				List<YesNoCardDecision> storedResults = new List<YesNoCardDecision>();
				IEnumerator yesNoE = MakeYesNoCardDecision(this.HeroTurnTakerController, SelectionType.MoveCardToUnderCard, destroyCard.CardToDestroy.Card, null, storedResults);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(yesNoE);
				}
				else
				{
					GameController.ExhaustCoroutine(yesNoE);
					yield return null;
				}
				//If player answered yes
				if (DidPlayerAnswerYes(storedResults))
				{
					//Move it under this card instead
					destroyCard.SetPostDestroyDestination(base.Card.UnderLocation, storedResults.CastEnumerable<YesNoCardDecision, IDecision>());
				}
			}
		}

		/// <summary>
		/// This adapter lets the before-destroy action and the move trigger share one routine, even
		/// though they pass different action types.
		/// </summary>
		private IEnumerator ReturnCardsToOwnersTrashResponse(GameAction gameAction)
		{
			IEnumerator moveE = ReturnCardsToOwnersTrashResponse();
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(moveE);
			}
			else
			{
				GameController.ExhaustCoroutine(moveE);
				yield return null;
			}
		}

		/// <summary>
		/// The loop re-reads the pile on each pass and stops only when nothing is left. Each card
		/// goes to its own owner's trash.
		/// </summary>
		private IEnumerator ReturnCardsToOwnersTrashResponse()
		{
			//Return the cards from under this card to their owners' trashes.
			while (Card.UnderLocation.Cards.Count() > 0)
			{
				Card card = Card.UnderLocation.TopCard;
				IEnumerator moveE = MoveCard(card, card.Owner.Trash);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(moveE);
				}
				else
				{
					GameController.ExhaustCoroutine(moveE);
					yield return null;
				}
			}
			yield break;
		}
	}
}

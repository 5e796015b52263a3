/*
 * At the end of the villain turn this citizen has a hero ongoing card destroyed, then reacts to
 * the other two citizens if they are in play. With Tears in play, the destroyed card owner's other
 * in-play ongoing cards are destroyed too. With Blood in play, that owner's character card takes 1
 * melee damage per card this citizen destroyed this turn. The first destruction's result list
 * drives both follow-ups, so neither runs if nothing was destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.CitizenDawn
{
	public class CitizenSweatCardController : CardController
	{
		private string CITIZEN_BLOOD_IDENTIFIER = "CitizenBlood";
		private string CITIZEN_TEARS_IDENTIFIER = "CitizenTears";

		public CitizenSweatCardController(Card card, TurnTakerController turnTakerController)
		: base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			// At the end of the villain turn, destroy a hero ongoing card.
			base.AddEndOfTurnTrigger(TurnTaker, DestroyOngoingCardResponse, TriggerType.DestroyCard);
		}

		public override IEnumerator Play()
		{
			// When this card enters play, nothing happens.
			yield return null;
		}

		private IEnumerator DestroyOngoingCardResponse(PhaseChangeAction phaseChange)
		{
			List<DestroyCardAction> firstDestroy = new List<DestroyCardAction>();
			// The chosen card's destroy action is recorded in firstDestroy, and both later steps
			// read the owner from its first entry.
			IEnumerator destroyE = SelectAndDestroyCard(base.DecisionMaker, new LinqCardCriteria(c => c.IsHero && c.IsOngoing, "hero ongoing", true, false), false, firstDestroy);
			if (base.UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(destroyE);
			}
			else
			{
				this.GameController.ExhaustCoroutine(destroyE);
				yield return null;
			}
			bool isInPlay = GameController.IsCardInPlayAndNotUnderCard(CITIZEN_TEARS_IDENTIFIER);
			List<Card> secondDestroy = new List<Card>();
			if (isInPlay)
			{
				if (DidDestroyCard(firstDestroy))
				{
					TurnTaker owner = firstDestroy.First().CardToDestroy.Card.Owner;
					string output = "Citizen Tears is in play. Citizen Sweat destroys all other ongoing cards controlled by " + owner.Name;
					IEnumerator message = GameController.SendMessageAction(
						output,
						Priority.High, GetCardSource());

					Log.Debug(output);
					// The first card has already been destroyed, so the IsInPlay filter leaves
					// only the owner's other ongoing cards.
					IEnumerator destroyOthersE = DestroyCards(DecisionMaker, (Card card) => card.IsInPlay && card.IsOngoing && card.Owner == owner, false, results: secondDestroy);
					if (base.UseUnityCoroutines)
					{
						yield return this.GameController.StartCoroutine(message);
						yield return this.GameController.StartCoroutine(destroyOthersE);
					}
					else
					{
						this.GameController.ExhaustCoroutine(message);
						this.GameController.ExhaustCoroutine(destroyOthersE);
						yield return null;
					}
				}
			}

			// Blood's follow-up needs both Blood in play and a non-empty result list from the
			// first destruction.
			if (GameController.IsCardInPlayAndNotUnderCard(CITIZEN_BLOOD_IDENTIFIER) && firstDestroy.Count() > 0)
			{

				// The count comes from this turn's journal, so it includes the Tears-driven
				// destructions as well as the first one. For example, one chosen card plus 2 more
				// from Tears gives 3.
				int destroyedThisTurn = this.GameController.Game.Journal.DestroyCardEntriesThisTurn()
				  .Where(e => e.CardSource == this.Card)
				  .Count();

				if (DidDestroyCard(firstDestroy))
				{
					TurnTaker owner = firstDestroy.First().CardToDestroy.Card.Owner;
					string output = string.Format("Citizen Blood is in play. Citizen Sweat deals {0} {1} melee damage for the {1} ongoing cards that have been destroyed this turn.", owner.Name, destroyedThisTurn);
					Log.Debug(output);
					IEnumerator message = GameController.SendMessageAction(
						output,
						Priority.Medium, GetCardSource());
					if (base.UseUnityCoroutines)
					{
						yield return this.GameController.StartCoroutine(message);
					}
					else
					{
						this.GameController.ExhaustCoroutine(message);
						yield return null;
					}

					// Damage is dealt as separate 1-point hits, one per counted card, and each hit
					// resolves before the next starts.
					for (int i = 0; i < destroyedThisTurn; i++)
					{
						IEnumerator dealDamageE = DealDamage(Card, owner.CharacterCard, 1, DamageType.Melee);

						if (base.UseUnityCoroutines)
						{
							yield return this.GameController.StartCoroutine(dealDamageE);
						}
						else
						{
							this.GameController.ExhaustCoroutine(dealDamageE);
							yield return null;
						}
					}
				}
			}
		}
	}
}

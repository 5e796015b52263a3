using System;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using System.Linq;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller.WagnerMarsBase
{
	public class FireInTheBiosphereCardController : Handelabra.Sentinels.Engine.Controller.CardController
	{

		public FireInTheBiosphereCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		public override void AddTriggers()
		{
			// At the end of the environment turn, Fire In The Biosphere deals each target 2 fire damage. Then, each player with an ongoing card in play destroys 1 of their ongoing cards. 
			AddEndOfTurnTrigger(TurnTaker, DealDamageResponse, new TriggerType[]{TriggerType.DealDamage, TriggerType.DestroyCard});

			// At the start of the environment turn, a hero with at least 2 cards in hand may discard 2 cards. If they do, destroy this card.
			AddStartOfTurnTrigger(TurnTaker, DiscardToDestroyResponse, new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard });
		}

		public override IEnumerator Play()
		{
			// No Play Action per card description
			yield return null;
			yield break;
		}

		/// <summary>
		/// The order is fixed: damage to everyone, then ongoing destruction, then damage to players
		/// who destroyed nothing. If the first damage takes this card out of play, the later steps
		/// are skipped.
		/// </summary>
		private IEnumerator DealDamageResponse(PhaseChangeAction phaseChange)
		{
			//Deal each target 2 fire damage
			IEnumerator dealDamageE = DealDamage(this.Card, (Card card) => true, 2, DamageType.Fire);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}
			//If the card is no longer in play then don't execute the rest of the block
			if (Card.IsInPlayAndNotUnderCard)
			{
				// Then, each player with an ongoing card in play destroys 1 of their ongoing cards.
				// record the heroes that have destroyed a card
				List<DestroyCardAction> storedResults = new List<DestroyCardAction>();
				// The turn taker criterion accepts everyone. storedResults records each
				// destruction so the next step can find the heroes with nothing recorded.
				IEnumerator destroyE = EachPlayerDestroysTheirCards(new LinqTurnTakerCriteria((TurnTaker tt) => true,
					"heroes with ongoing cards in play"), new LinqCardCriteria((Card c) => c.IsOngoing), 1, 0, 0, storedResults);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(destroyE);
				}
				else
				{
					GameController.ExhaustCoroutine(destroyE);
					yield return null;
				}

				// For each player that did not destroy an ongoing card this way, Fire In The Biosphere deals 2 fire damage to that player's hero.
				IEnumerable<Card> targets = GetHeroesThatDidNotDestroyCards(storedResults).Select(httc => httc.CharacterCard);
				// When every hero destroyed an ongoing card, no second damage action is issued.
				if(targets.Count() > 0)
				{
					IEnumerator moreDamageE = DealDamage(this.Card, (Card card) => targets.Contains(card), 2, DamageType.Fire);
					if(UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(moreDamageE);
					}
					else
					{
						GameController.ExhaustCoroutine(moreDamageE);
						yield return null;
					}
				}
			}
			yield break;
		}

		/// <summary>
		/// The check runs before asking anyone, so the choice is offered only when some hero can
		/// pay. Otherwise a message is sent and this card stays in play.
		/// </summary>
		private IEnumerator DiscardToDestroyResponse(PhaseChangeAction phaseChange)
		{
			//if there are at least one hero with 2 cards in hand
			if (this.GameController.AllHeroes.Any((HeroTurnTaker hero) => hero.Hand.Cards.Count() >= 2))
			{
				// At the start of the environment turn, a hero with at least 2 cards in hand may discard 2 cards.
				List<SelectTurnTakerDecision> storedResults = new List<SelectTurnTakerDecision>();
				// Only heroes with 2 or more cards in hand can be chosen. If nobody is chosen,
				// selectedTurnTaker stays null and this card is not destroyed.
				IEnumerator selectTurnTakerE = SelectHeroTurnTaker(null, SelectionType.DiscardCard, storedResults, true, false, (TurnTaker turnTaker) => turnTaker.ToHero().Hand.Cards.Count() >= 2, 2);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(selectTurnTakerE);
				}
				else
				{
					GameController.ExhaustCoroutine(selectTurnTakerE);
					yield return null;
				}

				//If a hero was selected
				TurnTaker selectedTurnTaker = storedResults.Where((SelectTurnTakerDecision d) => d.Completed).Select((SelectTurnTakerDecision d) => d.SelectedTurnTaker).FirstOrDefault();
				if (selectedTurnTaker != null)
				{
					IEnumerator discardE = SelectAndDiscardCards(this.GameController.FindTurnTakerController(selectedTurnTaker).ToHero(), 2, false);
					if (UseUnityCoroutines)
					{
						yield return GameController.StartCoroutine(discardE);
					}
					else
					{
						GameController.ExhaustCoroutine(discardE);
						yield return null;
					}

					// Then, destroy this card.
					{
						IEnumerator destroyE = DestroyCard(Card);
						if (UseUnityCoroutines)
						{
							yield return GameController.StartCoroutine(destroyE);
						}
						else
						{
							GameController.ExhaustCoroutine(destroyE);
							yield return null;
						}
					}
				}
			}
			else
			{
				//Send a message that nothing happened (no hero had enough cards in their hand.)
				IEnumerator message = base.GameController.SendMessageAction("There are no heroes with enough cards in their hand to destroy Fire In The Biosphere.", Priority.High, GetCardSource(), null, false);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(message);
				}
				else
				{
					GameController.ExhaustCoroutine(message);
					yield return null;
				}
				//Log for debugging.
				Log.Debug(LogName.MegaComputer, "There are no heroes with enough cards in their hand to destroy Fire In The Biosphere.");
			}
			yield break;
		}

	}
}

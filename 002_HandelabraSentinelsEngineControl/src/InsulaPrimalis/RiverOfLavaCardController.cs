using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.InsulaPrimalis
{
	// At the end of the environment turn, each player must destroy an equipment card or be dealt H fire damage.
	// At the start of the environment turn, the players may each discard the top 3 cards of their deck to destroy this card.
    public class RiverOfLavaCardController : CardController
    {
		public RiverOfLavaCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
		}

        public override void AddTriggers()
        {
		    // At the end of the environment turn, each player must destroy an equipment card or be dealt H fire damage.
			AddEndOfTurnTrigger(this.TurnTaker, this.DestroyEquipmentResponse, new TriggerType[] { TriggerType.DestroyCard, TriggerType.DealDamage });

			// At the start of the environment turn
			AddStartOfTurnTrigger(this.TurnTaker, this.DiscardAndDestroyResponse, new TriggerType[] { TriggerType.DiscardCard, TriggerType.DestroyCard });
		}

		private IEnumerator DestroyEquipmentResponse(PhaseChangeAction phaseChange)
		{
            // each player must destroy an equipment card or be dealt H fire damage.
            List<DestroyCardAction> storedResults = new List<DestroyCardAction>();
			IEnumerator selectDestroyE = base.EachPlayerDestroysTheirCards(new LinqTurnTakerCriteria((TurnTaker tt) => tt.IsHero && tt.HasCardsWhere((Card c) => c.IsEquipment), "heroes with equipment cards in play"), new LinqCardCriteria((Card c) => c.IsEquipment, "equipment"), 1, 0, 0, storedResults);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(selectDestroyE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(selectDestroyE);
				yield return null;
			}
			
            //damage anyone who didn't destroy anything

            Func<Card, bool> heroesThatDidNotDestroyCards = (Card card) => card.IsCharacter && card.IsHero && !(from d in storedResults where DidDestroyCard(d) && d.CardToDestroy.HeroTurnTakerController != null select d).Select(d => d.CardToDestroy.HeroTurnTakerController.CharacterCard).Contains(card);

			IEnumerator dealDamageE = base.DealDamage(this.Card, heroesThatDidNotDestroyCards, GameController.Game.H, DamageType.Fire);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(dealDamageE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(dealDamageE);
				yield return null;
			}
		}

		private IEnumerator DiscardAndDestroyResponse(PhaseChangeAction phaseChange)
		{
		    // the players may each discard the top 3 cards of their deck to destroy this card.
		    List<bool> storedResults = new List<bool>();
			Func<HeroTurnTakerController, bool> heroes = (hero) => !hero.CharacterCard.IsFlipped;
			IEnumerator yesNoE = base.MakeUnanimousDecision(heroes, SelectionType.DiscardFromDeck, 3, false, storedResults);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(yesNoE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(yesNoE);
				yield return null;
			}

			if (storedResults.Count() > 0 && storedResults.First())
			{
				foreach (var hero in GameController.AllHeroControllers.Where(heroes))
				{
					IEnumerator moveCardsE = DiscardCardsFromTopOfDeck(hero, 3);
					if (base.UseUnityCoroutines)
					{
						yield return base.GameController.StartCoroutine(moveCardsE);
					}
					else
					{
						base.GameController.ExhaustCoroutine(moveCardsE);
						yield return null;
					}
				}

				IEnumerator destroyE = DestroyCard(this.Card);
				if (base.UseUnityCoroutines)
				{
					yield return base.GameController.StartCoroutine(destroyE);
				}
				else
				{
					base.GameController.ExhaustCoroutine(destroyE);
					yield return null;
				}
			}
		}
	}
}

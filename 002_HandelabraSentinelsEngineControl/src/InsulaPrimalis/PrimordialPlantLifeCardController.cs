using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.InsulaPrimalis
{
	public class PrimordialPlantLifeCardController : CardController
	{
		//==============================================================
		// When this card enters play, each player destroys an ongoing
		// card from play. 
		// This card deals each hero whose card was destroyed 2 toxic
		// damage, and each hero with no destroyed cards 4 toxic damage.
		// At the end of its turn, destroy this card.
		//==============================================================
		public PrimordialPlantLifeCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		public override void AddTriggers()
		{
			// At the end of its turn destroy this card.
			base.AddEndOfTurnTrigger(this.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DestroyThisCardResponse), TriggerType.DestroyCard, null);
		}

		/// <summary>
		/// The damage split depends on which destructions actually happened, so the destroy step
		/// must finish first.
		/// </summary>
		public override IEnumerator Play()
		{
			// Each player destroys an ongoing card from play.
			List<DestroyCardAction> storedResults = new List<DestroyCardAction>();
			IEnumerator actionE = this.EachPlayerDestroysTheirCards(
				new LinqTurnTakerCriteria((TurnTaker tt) => true, "heroes with ongoing cards in play"),
				new LinqCardCriteria((Card c) => c.IsOngoing, "ongoing", true),
				1, 0, 0, storedResults);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(actionE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(actionE);
			}

			// This card deals each hero whose card was destroyed 2 toxic damage, and each hero with no destroyed cards 4 toxic damage.
			IEnumerable<HeroTurnTakerController> twoDamage = from d in storedResults
															 where base.DidDestroyCard(d) && d.CardToDestroy.HeroTurnTakerController != null
															 select d.CardToDestroy.HeroTurnTakerController;
			IEnumerator dealDamage1 = base.DealDamage(base.Card, 
				 (Card card) => card.IsCharacter 
				 && twoDamage.Select((HeroTurnTakerController t) => t.TurnTaker).Contains(card.Owner), 
				 2,
				 DamageType.Toxic);
			// Example: heroes A, B and C where only A lost an ongoing gives A 2 toxic damage and B
			// and C 4 each.
			IEnumerator dealDamage2 = base.DealDamage(base.Card,
				 (Card card) => card.IsCharacter 
				 && card.IsHero 
				 && !twoDamage.Select((HeroTurnTakerController t) => t.TurnTaker).Contains(card.Owner), 
				 4,
				 DamageType.Toxic);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(dealDamage1);
				yield return base.GameController.StartCoroutine(dealDamage2);
			}
			else
			{
				base.GameController.ExhaustCoroutine(dealDamage1);
				base.GameController.ExhaustCoroutine(dealDamage2);
			}
			yield break;
		}
	}
}

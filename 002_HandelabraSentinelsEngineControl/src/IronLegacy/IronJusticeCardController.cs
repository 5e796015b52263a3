/*
 * Handles a villain card that first hits the hero target with the highest HP for H melee damage,
 * then makes the hero with the most cards in hand discard H cards. Each step is a coroutine, run
 * in order through the same dispatch: Unity mode yields the started coroutine, and otherwise the
 * coroutine is exhausted synchronously before a null yield.
 */
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.IronLegacy
{
	public class IronJusticeCardController : CardController
	{
		public IronJusticeCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator Play()
		{
			// The source is this deck's character card, and only targets passing c.IsHero count
			// toward the highest-HP choice.
			IEnumerator coroutine = this.DealDamageToHighestHP(this.CharacterCard, 1, (Card c) => c.IsHero, this.H, DamageType.Melee, false, false, (List<DealDamageAction>)null, 1, (Func<DealDamageAction, IEnumerator>)null, (TargetInfo)null);
			
			// This branch keeps damage resolved before the hand-size lookup runs.
			if (this.UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine((IEnumerator)coroutine);
			}
			else
			{
				this.GameController.ExhaustCoroutine((IEnumerator)coroutine);
				yield return (object)null;
			}
			
			{
				List<TurnTaker> storedResults = new List<TurnTaker>();
				// Results go into storedResults, which stays empty if no hero qualifies.
				coroutine = this.FindHeroWithMostCardsInHand(storedResults, 1, 1);
				
				if (this.UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine((IEnumerator)coroutine);
				}
				else
				{
					this.GameController.ExhaustCoroutine((IEnumerator)coroutine);
					yield return (object)null;
				}
				
				// The empty-list guard keeps First() from throwing; the IsHero check keeps
				// ToHero() off a non-hero turn taker.
				if (storedResults.Count<TurnTaker>() > 0)
				{
					TurnTaker hero = storedResults.First<TurnTaker>();
					if (hero != null && hero.IsHero)
					{
						// The chosen hero's controller discards H cards, so with H = 4 that hero
						// discards 4.
						coroutine = this.SelectAndDiscardCards(this.FindHeroTurnTakerController(hero.ToHero()), new int?(this.H), false, (int?)null, (List<SelectCardDecision>)null, false, (GameAction)null, (Func<string>)null, (LinqCardCriteria)null);
						
						if (this.UseUnityCoroutines)
						{
							yield return this.GameController.StartCoroutine((IEnumerator)coroutine);
						}
						else
						{
							this.GameController.ExhaustCoroutine((IEnumerator)coroutine);
							yield return (object)null;
						}
					}
				}
			}
		}
	}
}

/*
 * A villain card that punishes the weakest hero. At the end of its owner's turn it finds the hero
 * character card with the lowest HP and destroys every ongoing card of that hero's that is in
 * play. If that hero has none, a low-priority message is shown and a debug line is logged instead.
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
	public class CitizenAutumnCardController : CardController
	{
		public CitizenAutumnCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override void AddTriggers()
		{
			base.AddEndOfTurnTrigger(base.TurnTaker, new Func<PhaseChangeAction, IEnumerator>(this.DestroyOngoingResponse), TriggerType.DestroyCard);
		}

		public override IEnumerator Play()
		{
			yield return null;
		}

		private IEnumerator DestroyOngoingResponse(PhaseChangeAction phaseChange)
		{
			List<Card> lowestCard = new List<Card>();
			// Only one card is asked for. The engine writes its choice into lowestCard, which
			// stays empty if no hero character qualifies, and in that case nothing further
			// happens.
			IEnumerator lowestE = this.GameController.FindTargetWithLowestHitPoints(1, (Card card) => card.IsHero && card.IsCharacter, lowestCard, null, null, base.GetCardSource());
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(lowestE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(lowestE);
				yield return null;
			}
			Card lowestHP = lowestCard.FirstOrDefault();
			if (lowestHP != null)
			{
				HeroTurnTaker hero = lowestHP.Owner.ToHero();
				// The same filter is used for the count and for the destruction, so the cards
				// checked are the same set that DestroyCards acts on.
				Func<Card, bool> ongoings = (Card card) => card.Owner == hero && card.IsOngoing && card.IsInPlay;
				if (GameController.FindCardsWhere(ongoings, true).Count() > 0)
				{
					IEnumerator destroyE = base.DestroyCards(DecisionMaker, ongoings);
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
				else
				{
					IEnumerator message = base.GameController.SendMessageAction(hero.Name + " had no ongoing cards for " + Card.Title + " to destroy.", Priority.Low, GetCardSource(), null, false);
					if (base.UseUnityCoroutines)
					{
						yield return base.GameController.StartCoroutine(message);
					}
					else
					{
						base.GameController.ExhaustCoroutine(message);
						yield return null;
					}
					Log.Debug(hero.Name + " had no ongoing cards to destroy.");
				}
			}
			yield break;
		}
	}
}

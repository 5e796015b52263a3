/*
 * Resolves this card in two ordered steps when played. First each player may destroy ongoing or
 * equipment cards. Then every active hero whose turn taker still has such a card in play deals
 * itself 3 sonic damage, so destroying those cards in the first step spares that hero. An
 * end-of-turn trigger tied to this card's turn taker destroys the card.
 */
using System;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord
{
	public class SpinningVortexCardController : CardController
	{
		public SpinningVortexCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{

		}

		public override IEnumerator Play()
		{
			IEnumerator coroutine;

			//Optional: each player may destroy an ongoing or equipment card they have in play.
			if (this.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsHero && (c.IsOngoing || c.IsEquipment)).Count() > 0)
			{
				// Runs only when some hero ongoing or equipment card is in play and not under
				// another card; otherwise the else branch posts a low-priority message instead.
				coroutine = this.EachPlayerDestroysTheirCards(new LinqTurnTakerCriteria((TurnTaker tt) => true, "players with ongoing or equipment cards in play"), new LinqCardCriteria((Card c) => c.IsOngoing || c.IsEquipment, () => "ongoing or equipment", true), null, 0, 0, null);
			}
			else
			{
				coroutine = this.SendMessage("There are no heroes with ongoing or equipment cards in play.", priority: Priority.Low);
			}

			if (UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(coroutine);
			}
			else
			{
				this.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			//Each hero with an ongoing or equipment card still in play deals themself 3 sonic damage.
			IEnumerable<TurnTaker> heroesToDamage = from h in this.FindActiveHeroTurnTakerControllers() where h.HasCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && (c.IsOngoing || c.IsEquipment)) select h.TurnTaker;
			if (heroesToDamage.Count() > 0)
			{

				coroutine = this.EachHeroDealsThemselvesDamage(new LinqTurnTakerCriteria((TurnTaker tt) => heroesToDamage.Contains(tt), "heroes with ongoing or equipment cards in play"), (Card c) => 3, DamageType.Sonic);
				if (UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(coroutine);
				}
				else
				{
					this.GameController.ExhaustCoroutine(coroutine);
					yield return null;
				}
			}

			yield break;
		}

		public override void AddTriggers()
		{
			//"At the end of the turn, destroy this card."
			base.AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.DestroyCard(base.Card, false), TriggerType.DestroyCard);
		}
	}
}

/*
 * Moves all cards from a turn taker's trash into their deck and then shuffles that deck, as one
 * game action. An announcement is sent only if the trash or the deck holds cards. The bulk move is
 * skipped when the trash is empty, but the shuffle always runs, even on an empty deck. Each step
 * runs either through the Unity coroutine runner or is exhausted synchronously, depending on
 * UseUnityCoroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	public class ShuffleTrashIntoDeckAction : GameAction
	{
		public ShuffleTrashIntoDeckAction(GameController gameController, TurnTakerController turnTakerController, bool necessaryToPlayCard) : base(gameController)
		{
			this.TurnTakerController = turnTakerController;
			this.NecessaryToPlayCard = necessaryToPlayCard;
		}


		public ShuffleTrashIntoDeckAction(CardSource cardSource, TurnTakerController turnTakerController, bool necessaryToPlayCard) : this(cardSource.GameController, turnTakerController, necessaryToPlayCard)
		{
			// Set after the chained constructor runs. The bulk move and the shuffle pass this
			// CardSource on, while the GameController-only constructor leaves it as the base class
			// sets it.
			this.CardSource = cardSource;
		}

		public TurnTakerController TurnTakerController { get; private set; }

		public bool NecessaryToPlayCard { get; private set; }

		protected override IEnumerator DoActionOnSuccess()
		{
			Location trash = this.TurnTakerController.TurnTaker.Trash;
			Location deck = this.TurnTakerController.TurnTaker.Deck;
			IEnumerator coroutine;
			if (trash.Cards.Count<Card>() > 0 || deck.Cards.Count<Card>() > 0)
			{
				coroutine = this.GameController.SendMessageAction(this.TurnTakerController.Name + " reshuffles their trash into their deck.", Priority.Medium, null, null, false);
				if (base.UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(coroutine);
				}
				else
				{
					this.GameController.ExhaustCoroutine(coroutine);
					yield return null;
				}
			}
			// The trash count is read again after the message step instead of reusing the earlier
			// result.
			if (trash.Cards.Count<Card>() > 0)
			{
				GameController gameController = this.GameController;
				TurnTakerController turnTakerController = this.TurnTakerController;
				IEnumerable<Card> enumerable = trash.Cards;
				CardSource cardSource = this.CardSource;
				coroutine = gameController.BulkMoveCards(turnTakerController, enumerable, deck, false, cardSource, null);
				if (base.UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(coroutine);
				}
				else
				{
					this.GameController.ExhaustCoroutine(coroutine);
					yield return null;
				}
			}
			// Runs whether or not any cards were moved.
			coroutine = this.GameController.ShuffleCards(deck, this.CardSource);
			if (base.UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(coroutine);
			}
			else
			{
				this.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
			yield break;
		}
	}
}

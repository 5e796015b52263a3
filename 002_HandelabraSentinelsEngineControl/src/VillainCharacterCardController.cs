/*
 * Ends the game when the villain is defeated. Flipping swaps the side triggers, and the defeat
 * triggers send destruction, or a move out of the game, into DefeatedResponse, which moves the
 * card out of the game and declares victory. Subclasses choose the ending type through
 * GetEndingResultType.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	public class VillainCharacterCardController : CharacterCardController
	{
		public VillainCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
		}

		public override IEnumerator AfterFlipCardImmediateResponse()
		{
			// Old side triggers are removed before the new side's are added, so the previous
			// side's triggers do not remain after the flip.
			base.RemoveSideTriggers();
			this.AddSideTriggers();
			yield break;
		}

		protected IEnumerator CannotBeMovedResponse(DestroyCardAction destroyCard)
		{
			destroyCard.PostDestroyDestinationCanBeChanged = false;
			yield break;
		}

		protected void AddDefeatedIfDestroyedTriggers(bool canBeMoved = false)
		{
			if (!canBeMoved)
			{
				// Unless the card is allowed to move, a hidden before-trigger locks the
				// destruction so its post-destroy destination cannot be changed.
				base.SideTriggers.Add(base.AddTrigger<DestroyCardAction>((DestroyCardAction destroyCard) => destroyCard.CardToDestroy == this, new Func<DestroyCardAction, IEnumerator>(this.CannotBeMovedResponse), TriggerType.Hidden, TriggerTiming.Before, ActionDescription.Unspecified, false, true, null));
			}
			this.AddDefeatedIfMovedOutOfGameTriggers();
			base.AddBeforeDestroyAction(() => this.DefeatedResponse());
		}

		protected void AddDefeatedIfMovedOutOfGameTriggers()
		{
			// Kept in SideTriggers, so RemoveSideTriggers on a flip drops it along with the side's
			// other triggers.
			base.SideTriggers.Add(base.AddTrigger<MoveCardAction>((MoveCardAction moveCard) => moveCard.CardToMove == this.Card && moveCard.Destination.Name == LocationName.OutOfGame, (MoveCardAction m) => this.DefeatedResponse(), TriggerType.GameOver, TriggerTiming.Before, ActionDescription.Unspecified, false, true, null));
		}

		protected IEnumerator DefeatedResponse()
		{
			base.TurnTaker.MoveCard(this.Card, base.TurnTaker.OutOfGame, false, 0);
			// The ending type picks the message: PrematureVictory gives the "prematurely defeated"
			// text, and any other result gives the "all defeated" text.
			EndingResult endType = this.GetEndingResultType();
			string heroes = base.GameController.AllHeroes.Select((HeroTurnTaker h) => h.CharacterCard.Title).ToCommaList(true, false, null);
			string victory = heroes + " all defeated " + this.Card.Title + "! Congratulations!";
			if (endType == EndingResult.PrematureVictory)
			{
				victory = heroes + " prematurely defeated " + this.Card.Title + "! Wow!";
			}
			IEnumerator gameOverE = base.GameOver(endType, victory);
			if (base.UseUnityCoroutines)
			{
				yield return base.GameController.StartCoroutine(gameOverE);
			}
			else
			{
				base.GameController.ExhaustCoroutine(gameOverE);
			}
			yield break;
		}

		protected virtual EndingResult GetEndingResultType()
		{
			return EndingResult.VillainDestroyedVictory;
		}
	}
}

/*
 * Controls a two-sided villain character card. While unflipped, it cancels a victory game-over and
 * answers each destroyed villain card with melee damage to the highest-HP hero characters. It also
 * reveals cards until an underboss turns up and plays it at end of turn. Flipped, it raises damage
 * from the main character card. DestroyAttempted turns destruction into a flip and removal as a
 * target. It ends the game in an alternate victory once the main character card is also out of
 * play.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
	public class TheOperativeCardController : VillainCharacterCardController
	{
		/// <summary>
		/// False on both sides; DestroyAttempted supplies the response when a destroy is tried.
		/// </summary>
		public override bool CanBeDestroyed
		{
			get
			{
				return false;
			}
		}

		public TheOperativeCardController(Card card, TurnTakerController turnTakerController)
		: base(card, turnTakerController)
		{
			// Shows the underboss count left in the deck, only while unflipped.
			SpecialString specialString = SpecialStringMaker.ShowNumberOfCardsAtLocation(TurnTaker.Deck, new LinqCardCriteria((Card c) => c.IsUnderboss, "underboss", true), () => true);
			specialString.Condition = () => !Card.IsFlipped;
		}

		public override void AddSideTriggers()
		{
			if (!Card.IsFlipped)
			{
				AddSideTrigger(AddTrigger((GameOverAction go) => go.ResultIsVictory, (GameOverAction go) => this.CancelAction(go, true), TriggerType.CancelAction, TriggerTiming.Before));
				// The number of targets is H - 2, so an H of 4 hits the 2 highest-HP hero
				// characters.
				AddSideTrigger(this.AddTrigger((DestroyCardAction d) => d.CardToDestroy.Card.IsVillain && d.WasCardDestroyed, (DestroyCardAction d) => this.DealDamageToHighestHP(this.Card, 1, (Card c) => c.IsHero && c.IsCharacter, this.H - 2, DamageType.Melee), TriggerType.DealDamage, TriggerTiming.After));
				AddSideTrigger(this.AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.RevealCards_PlayCard_ReturnNonMatchingCards(this.TurnTaker.Deck, (Card c) => c.IsUnderboss, 1, "underboss cards", true, true, true), TriggerType.PlayCard, (PhaseChangeAction p) => true));
				if (GameController.Game.IsAdvanced)
				{
					AddSideTrigger(AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == CharacterCard || dd.Target == Card, 1));
				}
			}
			else
			{
				// Flipped, any damage sourced by the main character card rises by 1; in advanced
				// mode the end-of-turn attack also comes from that card.
				AddSideTrigger(AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == CharacterCard, 1));
				if (GameController.Game.IsAdvanced)
				{
					AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.DealDamageToHighestHP(this.CharacterCard, 1, (Card c) => c.IsHero && c.IsCharacter, this.H - 2, DamageType.Melee), TriggerType.DealDamage, (PhaseChangeAction p) => true);
				}
			}
		}

		public override IEnumerator DestroyAttempted(DestroyCardAction destroyCard)
		{
			if (!Card.IsFlipped)
			{
				IEnumerator flipRoutine = base.FlipCard(this);
				// The card source is taken now, before the flip, so it must be allowed to act
				// from the other side.
				AllowNextActionFromOtherSide = true;
				IEnumerator coroutine = this.RemoveTarget(Card);
				if (UseUnityCoroutines)
				{
					yield return this.GameController.StartCoroutine(flipRoutine);
					yield return this.GameController.StartCoroutine(coroutine);
				}
				else
				{
					this.GameController.ExhaustCoroutine(flipRoutine);
					this.GameController.ExhaustCoroutine(coroutine);
					yield return null;
				}

				// After the flip, if the main character card is no longer in play, both villains
				// count as defeated.
				if (!CharacterCard.IsInPlayAndNotUnderCard)
				{
					IEnumerator coroutine2 = GameOver(EndingResult.AlternateVictory, "The Chairman and The Operative have both been defeated!");
					if (UseUnityCoroutines)
					{
						yield return this.GameController.StartCoroutine(coroutine2);
					}
					else
					{
						this.GameController.ExhaustCoroutine(coroutine2);
						yield return null;
					}
				}
			}
		}
	}
}

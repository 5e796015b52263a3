/*
 * Runs a two-sided villain character card. While face up it cannot be destroyed: a destroy attempt
 * flips it, and the flipped side gets 100 maximum HP and a different set of turn triggers.
 * AddSideTriggers chooses the trigger set by IsFlipped, and each side has extra advanced-mode
 * triggers. Play and the face-up destroy trigger share a card property, so that trigger plays at
 * most one villain card per turn.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller.GloomWeaver
{
	public class GloomWeaverSkinWalkerCharacterCardController : VillainCharacterCardController
	{
		public GloomWeaverSkinWalkerCharacterCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		/// <summary>
		/// Only the flipped side can be destroyed. While face up, DestroyAttempted flips the card
		/// instead.
		/// </summary>
		public override bool CanBeDestroyed => this.Card.IsFlipped;

		/// <summary>
		/// Card property key. Play and PlayCardResponse set it, and the face-up destroy trigger
		/// checks it for the current turn.
		/// </summary>
		private const string PlayTopCardAfterDestroy = "PlayTopCardAfterDestroy";

		public override IEnumerator Play()
		{
			// If a non-villain card was already destroyed this turn when this card is played, the
			// property is set so the destroy trigger adds no top-card play this turn.
			if (this.HasBeenDestroyedThisTurn(c => !c.IsVillain))
			{
				this.SetCardPropertyToTrueIfRealAction(PlayTopCardAfterDestroy);
			}

			yield return null;
		}

		public override void AddSideTriggers()
		{
			if (!this.Card.IsFlipped)
			{
				// Fires after a non-villain target is destroyed, unless the property is set this
				// turn. For example, destroying two hero targets in one turn plays only one
				// villain card.
				this.AddSideTrigger(this.AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.WasCardDestroyed && !d.CardToDestroy.Card.IsVillain && d.CardToDestroy.Card.IsTarget && !this.HasBeenSetToTrueThisTurn(GloomWeaverSkinWalkerCharacterCardController.PlayTopCardAfterDestroy), this.PlayCardResponse, TriggerType.PlayCard, TriggerTiming.After));

				// At the end of the villain turn, {GW} deals the non-villain targets with the lowest HP {H - 1} melee damage.
				this.AddSideTrigger(this.AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.DealDamageToLowestHP(Card, 1, (Card c) => !c.IsVillain, this.H - 1, DamageType.Melee, false, false, null, 2), TriggerType.DealDamage));

				// In advanced mode, damage from villain sources rises by 1 while the card is face
				// up.
				if (this.IsGameAdvanced)
				{
					this.AddSideTrigger(this.AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource.IsVillain, 1));
				}

				// Face up, the villain is defeated by leaving the game, since destruction is
				// turned into a flip.
				this.AddDefeatedIfMovedOutOfGameTriggers();
			}
			else
			{
				// At the start of the villain turn, {GW} deals each target {H} infernal damage.
				this.AddSideTrigger(this.AddStartOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.DealDamage(Card, (Card c) => true, H, DamageType.Infernal, false), TriggerType.DealDamage));

				// Whenever a Cultist is destroyed, play the top card of the villain deck.
				this.AddSideTrigger(this.AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.WasCardDestroyed && d.CardToDestroy.Card.IsCultist, (DestroyCardAction d) => this.PlayTheTopCardOfTheVillainDeckWithMessageResponse(d), TriggerType.PlayCard, TriggerTiming.After));

				// Whenever a target is destroyed, {GW} regains 2 HP.
				this.AddSideTrigger(this.AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.WasCardDestroyed && d.CardToDestroy.Card.IsTarget, (DestroyCardAction d) => this.GainHP(this.Card, 2), TriggerType.GainHP, TriggerTiming.After));

				// At the end of the villain turn, {GW} deals each non-hero target {H - 2} infernal damage.
				this.AddSideTrigger(this.AddEndOfTurnTrigger(this.TurnTaker, (PhaseChangeAction p) => this.DealDamage(Card, (Card c) => !c.IsHero, H - 2, DamageType.Infernal, false), TriggerType.DealDamage));

				// Flipped, destruction defeats the villain.
				this.AddDefeatedIfDestroyedTriggers(false);

				if (this.IsGameAdvanced)
				{
					// On the flipped side in advanced mode, the top villain card is also played at
					// the end of the villain turn.
					this.SideTriggers.Add(this.AddEndOfTurnTrigger(this.TurnTaker, PlayTheTopCardOfTheVillainDeckResponse, TriggerType.PlayCard));
				}
			}
		}

		/// <summary>
		/// The property is set before the top card is played. A non-villain target destroyed by
		/// that play then fails the trigger condition and cannot chain another play.
		/// </summary>
		private IEnumerator PlayCardResponse(DestroyCardAction d)
		{
			// Play the top card of the villain deck.
			this.SetCardPropertyToTrueIfRealAction(PlayTopCardAfterDestroy);

			IEnumerator coroutine = this.PlayTheTopCardOfTheVillainDeckWithMessageResponse(d);
			if (this.UseUnityCoroutines)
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

		public override IEnumerator DestroyAttempted(DestroyCardAction destroyCard)
		{
			if (!this.Card.IsFlipped)
			{
				// The flip keeps the destroy action's source as its own action source.
				FlipCardAction flipCard = new FlipCardAction(this.GameController, this, destroyCard.ActionSource);
				IEnumerator coroutine = this.DoAction(flipCard);
				if (this.UseUnityCoroutines)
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

		public override IEnumerator AfterFlipCardImmediateResponse()
		{
			IEnumerator coroutine = base.AfterFlipCardImmediateResponse();
			if (this.UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(coroutine);
			}
			else
			{
				this.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			// Runs after the base flip response has finished, and sets the flipped side's maximum
			// HP to 100.
			coroutine = this.ChangeMaximumHP(this.Card, 100, true);
			if (this.UseUnityCoroutines)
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

		/// <summary>
		/// Destroying the flipped side gives VillainDestroyedVictory. Any ending while the card is
		/// face up counts as PrematureVictory.
		/// </summary>
		protected override EndingResult GetEndingResultType()
		{
			if (this.Card.IsFlipped)
			{
				return EndingResult.VillainDestroyedVictory;
			}
			else
			{
				return EndingResult.PrematureVictory;
			}
		}
	}
}

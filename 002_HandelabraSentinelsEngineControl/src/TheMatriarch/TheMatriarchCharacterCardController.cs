/*
 * Controls a villain character whose behaviour depends on which side is face up. AddTriggers
 * registers triggers that exist on both sides: regaining HP when a Fowl is played while flipped,
 * playing the top villain card after a Fowl comes from the deck, and flipping after the villain's
 * own trash is shuffled into the deck. AddSideTriggers adds Fowl-destruction punishments that
 * differ by side. MostRecentShuffle links the shuffle trigger to FlipTheMatriarchResponse so that
 * each shuffle action flips the card at most once. Because IsCardIndestructible depends on the
 * flip state, AfterFlipCardImmediateResponse re-checks destruction after a flip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheMatriarch
{
	public class TheMatriarchCharacterCardController : VillainCharacterCardController
	{
		public TheMatriarchCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
		{
			this._respondedActions = new List<GameAction>();
		}

		public override void AddTriggers()
		{
			// While flipped, whenever a Fowl is played, The Matriarch regains {H - 2} HP.
			base.AddTrigger<PlayCardAction>((PlayCardAction p) => base.Card.IsFlipped && p.CardToPlay.IsFowl, (PlayCardAction p) => this.GainHP(this.CharacterCard, this.H - 2), new TriggerType[]
			{
				TriggerType.GainHP
			}, TriggerTiming.After, null, false, true, null);

			// When a Fowl is played from the villain deck, play the top card of the villain deck.
			base.AddTrigger<PlayCardAction>((PlayCardAction p) => p.CardToPlay.IsFowl && !p.IsPutIntoPlay && p.Origin == base.TurnTaker.Deck, (PlayCardAction p) =>
			{
				this.AllowNextActionFromOtherSide = true;
				return this.PlayTheTopCardOfTheVillainDeckResponse(p);
			}, new TriggerType[]
			{
				TriggerType.PlayCard
			}, TriggerTiming.After, null, false, true, null);

			// After The Matriarch's trash is shuffled into her deck, flip her card (once per shuffle).
			base.AddTrigger<ShuffleTrashIntoDeckAction>((ShuffleTrashIntoDeckAction s) => s.TurnTakerController == base.TurnTakerController && s.InstanceIdentifier != this.MostRecentShuffle, new Func<ShuffleTrashIntoDeckAction, IEnumerator>(this.FlipTheMatriarchResponse), new TriggerType[]
			{
				TriggerType.FlipCard
			}, TriggerTiming.After, null, false, true, null);

			// The base class triggers are added after the three triggers above.
			base.AddTriggers();
		}

		public override void AddSideTriggers()
		{
			// The flip state is read once, when the triggers are registered. By contrast, the
			// GainHP trigger in AddTriggers tests IsFlipped on each play.
			if (base.Card.IsFlipped)
			{
				// When a fowl is destroyed, The Matriarch deals the hero target with the lowest HP 1 psychic damage.
				base.AddSideTrigger(base.AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.CardToDestroy.Card.IsFowl && d.WasCardDestroyed, (DestroyCardAction d) => base.DealDamageToLowestHP(this.CharacterCard, 1, (Card c) => c.IsHero, 1, DamageType.Psychic, false, false, null, 1, null, null), TriggerType.DealDamage, TriggerTiming.After, ActionDescription.Unspecified, false, true, null));

				// Advanced - increase damage dealt to heroes by 1.
				if (base.GameController.Game.IsAdvanced)
				{
					// This trigger exists only on the flipped side and only in advanced games. It
					// adds 1 to any damage whose target is a hero.
					base.AddSideTrigger(this.AddIncreaseDamageTrigger((DealDamageAction dd) => dd.Target.IsHero, 1, false, null));
				}
			}
			else
			{
				// When a fowl is destroyed, the hero with the highest HP destroys one of their ongoing or equipment cards
				// or is dealt {H - 2} psychic damage.
				base.AddSideTrigger(base.AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.CardToDestroy.Card.IsFowl && d.WasCardDestroyed, (DestroyCardAction d) => this.DestroyCardOrDealDamageResponse(d), TriggerType.DealDamage, TriggerTiming.After, ActionDescription.Unspecified, false, true, null));
			}

			// Registered on both sides, whichever branch ran above.
			this.AddDefeatedIfDestroyedTriggers(false);
		}

		/// <summary>
		/// Cohorts are indestructible only in advanced games while the character card is unflipped.
		/// Once it flips, this returns false, and AfterFlipCardImmediateResponse then calls
		/// DestroyAnyCardsThatShouldBeDestroyed.
		/// </summary>
		public override bool IsCardIndestructible(Card card)
		{
			if (this.GameController.Game.IsAdvanced && !base.CharacterCard.IsFlipped && card.IsCohort)
			{
				return true;
			}
			return false;
		}

		private IEnumerator DestroyCardOrDealDamageResponse(DestroyCardAction d)
		{
			// store which Card has the highest HP.
			List<Card> storedResults = new List<Card>();

			IEnumerator coroutine;
			// Looks for a single hero character card with the most HP and writes it into
			// storedResults.
			coroutine = this.FindTargetWithHighestHitPoints(1,
				(Card c) => c.IsHero && c.IsCharacter,
				storedResults,
				null);

			if (UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(coroutine);
			}
			else
			{
				this.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			// If no card is found, or its owner is not a hero, the response ends with no damage
			// and no destruction.
			if (this.DoesHaveCard(storedResults) && storedResults.First<Card>().Owner.IsHero)
			{
				Card highest = storedResults.FirstOrDefault<Card>();
				HeroTurnTakerController highestHero = this.FindHeroTurnTakerController(storedResults.First<Card>().Owner.ToHero());
				// If that hero has ongoing or equipment cards in play, they choose to destroy one or take damage.
				if (this.FindCardsWhere((Card c) => c.IsInPlay && c.Owner == highestHero.TurnTaker && (c.IsOngoing || c.IsEquipment)).Count<Card>() > 0)
				{
					// Both options are deferred lambdas, so neither the destruction nor the damage
					// happens until highestHero picks one.
					IEnumerable<Function> destroyOrDealDamageFunctions = new Function[] { new Function(highestHero, "Destroy one of your ongoing or equipment cards.",
						SelectionType.DestroyCard,
						() => this.SelectAndDestroyCard(highestHero, new LinqCardCriteria((Card c) => c.Owner == highestHero.TurnTaker && (c.IsOngoing || c.IsEquipment), "ongoing or equipment cards owned by " + highestHero.TurnTaker.Name, false, false), false, null)),
						new Function(highestHero, "The Matriarch deals " + highestHero.CharacterCard.Title + " " + (this.H - 2) + " psychic damage.",
						SelectionType.DealDamage,
						() => this.DealDamage(this.CharacterCard, highestHero.CharacterCard, this.H - 2, DamageType.Psychic, false, false, false, null, null, null)) };

					// Only the function that highestHero chooses is run; the choice is not
					// optional.
					coroutine = this.SelectAndPerformFunction(highestHero, destroyOrDealDamageFunctions, false, null, null, null);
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
				else
				{
					// With nothing to destroy there is no choice: the message is sent, then damage
					// is dealt. On the non-Unity path both steps are exhausted before a single
					// yield.
					coroutine = this.SendMessage(highestHero.Name + " has no ongoing or equipment cards in play to destroy.", Priority.High, null, true);
					IEnumerator coroutine1 = this.DealDamage(this.CharacterCard, highestHero.CharacterCard, this.H - 2, DamageType.Psychic, false, false, false, null, null, null);
					if (UseUnityCoroutines)
					{
						yield return this.GameController.StartCoroutine(coroutine);
						yield return this.GameController.StartCoroutine(coroutine1);
					}
					else
					{
						this.GameController.ExhaustCoroutine(coroutine);
						this.GameController.ExhaustCoroutine(coroutine1);
						yield return null;
					}
				}
			}
		}

		/// <summary>
		/// Flips the character card first, then records which shuffle caused the flip. The trigger
		/// condition compares against that record, so the same shuffle action cannot flip the card
		/// a second time.
		/// </summary>
		private IEnumerator FlipTheMatriarchResponse(ShuffleTrashIntoDeckAction shuffle)
		{
			// flip the Matriarch
			IEnumerator coroutine = base.FlipCard(this.CharacterCardController);
			if (UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(coroutine);
			}
			else
			{
				this.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			// The identifier is stored only for real actions, so a pass that is not a real action
			// leaves it unchanged and the flip can still happen later.
			if (this.IsRealAction())
			{
				this.MostRecentShuffle = shuffle.InstanceIdentifier;
			}
			yield break;
		}

		public override IEnumerator AfterFlipCardImmediateResponse()
		{
			// The base post-flip response runs before the destruction check.
			IEnumerator coroutine = base.AfterFlipCardImmediateResponse();
			if (UseUnityCoroutines)
			{
				yield return this.GameController.StartCoroutine(coroutine);
			}
			else
			{
				this.GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}

			coroutine = this.DestroyAnyCardsThatShouldBeDestroyed();
			if (UseUnityCoroutines)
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
		/// Holds the InstanceIdentifier of the last shuffle that flipped the card, written by
		/// FlipTheMatriarchResponse and read by the shuffle trigger.
		/// </summary>
		private Guid MostRecentShuffle;

		private List<GameAction> _respondedActions;
	}
}

/*
 * Sets up the villain character card's triggers according to which side is face up when
 * AddSideTriggers runs. On either side, a reshuffle of the environment deck flips the card, and a
 * per-turn card property stops a second reshuffle in the same turn from flipping it again. The
 * front side reacts to targets entering play, and the flipped side reacts to targets being
 * destroyed. In each case an environment target plays the top villain card and a villain target
 * discards the top environment card. Advanced mode adds damage reduction on the front side and an
 * end-of-turn attack on the flipped side.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Handelabra.Sentinels.Engine.Controller.AkashBhuta
{
	public class AkashBhutaCharacterCardController : VillainCharacterCardController
	{
		/// <summary>
		/// Card-property key that is set to true when the flip happens; the reshuffle trigger
		/// checks it so only the first environment reshuffle in a turn flips the card.
		/// </summary>
		private const string HasFlippedThisTurn = "Has Flipped this turn";

		public AkashBhutaCharacterCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
		}

		public override void AddSideTriggers()
		{
			// When the Environment Deck reshuffles
			TurnTakerController ettc = GameController.FindEnvironmentTurnTakerController();
			// The environment controller is looked up once, when the trigger is registered, and
			// the criterion compares the shuffling controller against that captured value.
			AddSideTrigger(AddTrigger((ShuffleTrashIntoDeckAction s) => s.TurnTakerController == ettc && !HasBeenSetToTrueThisTurn(HasFlippedThisTurn), FlipAkashBhutaResponse, TriggerType.FlipCard, TriggerTiming.After));

			// Which trigger set is registered depends on Card.IsFlipped at the moment this method
			// runs.
			if (!Card.IsFlipped)
			{
				AddSideTrigger(AddTrigger((TargetEntersPlayAction p) => p.TargetEnteringPlay.IsEnvironment, (TargetEntersPlayAction p) => PlayTheTopCardOfTheVillainDeckWithMessageResponse(p), TriggerType.PlayCard, TriggerTiming.After));
				AddSideTrigger(AddTrigger((TargetEntersPlayAction p) => p.TargetEnteringPlay.IsVillain, (TargetEntersPlayAction p) => DiscardCardsFromTopOfDeck(GameController.FindEnvironmentTurnTakerController(), 1, false), TriggerType.PlayCard, TriggerTiming.After));

				if (GameController.Game.IsAdvanced)
				{
					AddSideTrigger(AddReduceDamageTrigger((DealDamageAction d) => d.Target.IsVillain, 1));
				}
			}
			else
			{
				AddSideTrigger(AddTrigger((DestroyCardAction dd) => dd.CardToDestroy.Card.IsEnvironment && dd.CardToDestroy.Card.IsTarget, (DestroyCardAction dd) => PlayTheTopCardOfTheVillainDeckWithMessageResponse(dd), TriggerType.DestroyCard, TriggerTiming.After));
				AddSideTrigger(AddTrigger((DestroyCardAction dd) => dd.CardToDestroy.Card.IsVillain && dd.CardToDestroy.Card.IsTarget, (DestroyCardAction p) => DiscardCardsFromTopOfDeck(GameController.FindEnvironmentTurnTakerController(), 1, false), TriggerType.DiscardCard, TriggerTiming.After));

				if (GameController.Game.IsAdvanced)
				{
					// Tied to this villain's own TurnTaker, so the attack fires only at the end of
					// the villain turn.
					AddSideTrigger(AddEndOfTurnTrigger(TurnTaker, new Func<PhaseChangeAction, IEnumerator>(DealDamageToHighestResponse), TriggerType.DealDamage));
				}
			}

			AddDefeatedIfDestroyedTriggers();
		}

		// At the end of the villain turn, {AkashBhuta} deals the H - 1 non-villain targets with the highest HP 3 Melee damage each.
		private IEnumerator DealDamageToHighestResponse(PhaseChangeAction p)
		{
			// The target count comes from the H - 1 delegate, so with 4 heroes the 3 highest-HP
			// non-villain targets each take 3 melee damage.
			IEnumerator coroutine = DealDamageToHighestHP(CharacterCard, 1, (Card c) => !c.IsVillain, (Card c) => 3, DamageType.Melee, false, false, null, () => (H - 1));
			// Under Unity the coroutine is started and waited on; otherwise ExhaustCoroutine runs
			// it to completion before a single null yield.
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
		}

		// When the Environment Deck reshuffles, flip {AkashBhuta}.
		private IEnumerator FlipAkashBhutaResponse(ShuffleTrashIntoDeckAction shuffle)
		{
			//set this first!!
			SetCardPropertyToTrueIfRealAction(HasFlippedThisTurn);

			// When the Environment Deck reshuffles, flip {AkashBhuta} to his {GodCobraForm}.
			IEnumerator coroutine = FlipCard(this.CharacterCardController);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(coroutine);
			}
			else
			{
				GameController.ExhaustCoroutine(coroutine);
				yield return null;
			}
		}

	}
}

/*
 * Drives the Spite villain character card through its two sides, swapping trigger sets when the
 * card flips. On the front side Spite heals by the damage he deals, plays a villain card and
 * damages heroes at end of turn, and flips at start of turn once exactly five drug cards are in
 * play. On the flipped side, villain card plays and deck reshuffles needed to play a card are
 * cancelled and replaced with damage. Flipping runs the immediate response, which rebuilds the
 * side triggers, and the after-flip response, which destroys other non-drug villain cards.
 */
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.Engine.Controller.Spite
{
	public class SpiteCharacterCardController : VillainCharacterCardController
	{
		public SpiteCharacterCardController(Card card, TurnTakerController turnTakerController)
			: base(card, turnTakerController)
		{
			// The drug count is displayed only while the card is unflipped, because drugs only
			// matter for the front side's flip check.
			SpecialString numDrugsInPlay = SpecialStringMaker.ShowNumberOfCardsInPlay(new LinqCardCriteria((c) => c.IsDrug, "drug"));
			numDrugsInPlay.Condition = () => !Card.IsFlipped;
		}

		public override void AddTriggers()
		{
			// AddTriggers runs again after every flip, so this flag keeps the flip trigger from
			// being registered twice.
			if (!AddedFlipTriggers)
			{
				AddedFlipTriggers = true;
				AddTrigger<FlipCardAction>((FlipCardAction f) => f.CardToFlip == this, AfterFlipCardResponse, TriggerType.GainHP, TriggerTiming.After);
			}
			AddSideTriggers();
		}

		public override void AddSideTriggers()
		{
			if (!this.Card.IsFlipped)
			{
				// Spite regains HP equal to damage he actually dealt; the IsBeingDestroyed check
				// stops healing while the card is being destroyed.
				AddSideTrigger(AddTrigger<DealDamageAction>((DealDamageAction dd) => !CharacterCardController.IsBeingDestroyed && dd.DamageSource == CharacterCard && dd.DidDealDamage, (DealDamageAction dd) => RegainHPDamageDealtResponse(dd), TriggerType.GainHP, TriggerTiming.After));
				AddSideTrigger(AddEndOfTurnTrigger(TurnTaker, EndOfTurnPlayAndDealDamageResponse, new TriggerType[] { TriggerType.PlayCard, TriggerType.DealDamage }));
				// This trigger is typed Hidden because it usually does nothing; it only flips the
				// card when the drug count matches.
				AddSideTrigger(AddStartOfTurnTrigger(TurnTaker, StartOfTurnCheckIfShouldFlipResponse, new TriggerType[] { TriggerType.Hidden }));
				if (GameController.Game.IsAdvanced)
				{
					AddSideTrigger(AddStartOfTurnTrigger(TurnTaker, StartOfTurnAdvancedGainHPResponse, TriggerType.GainHP));
				}
			}
			else
			{
				AddSideTrigger(AddTrigger<PlayCardAction>((PlayCardAction p) => p.CardToPlay.IsVillain, DealDamageInsteadOfPlayCardResponse, TriggerType.DealDamage, TriggerTiming.Before));
				// With an empty deck, playing a villain card would first shuffle the trash back
				// in, so that shuffle is intercepted too and no card play happens.
				AddSideTrigger(AddTrigger<ShuffleTrashIntoDeckAction>((ShuffleTrashIntoDeckAction s) => s.TurnTakerController == TurnTakerController && TurnTaker.Deck.Cards.Count() == 0 && s.NecessaryToPlayCard, (ShuffleTrashIntoDeckAction s) => DealDamageInsteadOfPlayCardResponse(s), TriggerType.DealDamage, TriggerTiming.Before));
				if (GameController.Game.IsAdvanced)
				{
					AddSideTrigger(AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == CharacterCard, 1));
				}
			}
			// Registered on both sides, since RemoveSideTriggers clears these along with the rest.
			AddDefeatedIfDestroyedTriggers(false);
		}

		public override IEnumerator AfterFlipCardImmediateResponse()
		{
			// Removing first and then calling AddTriggers installs only the new side's triggers,
			// because the flip-trigger flag is already set.
			RemoveSideTriggers();
			AddTriggers();
			yield return null;
			yield break;
		}

		protected IEnumerator AfterFlipCardResponse(FlipCardAction flipCard)
		{
			// Spite himself and drug cards are excluded, so drugs stay in play on the flipped
			// side.
			IEnumerable<Card> villainCardsOtherThanDrugCardsAndSpite = GameController.FindCardsWhere((Card c) => c.IsVillain && !c.IsDrug && c != CharacterCard, true);
			IEnumerator e = DestroyCards(DecisionMaker, (Card c) => villainCardsOtherThanDrugCardsAndSpite.Contains(c), false, null, null);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(e);
			}
			else
			{
				GameController.ExhaustCoroutine(e);
				yield return null;
			}
			if (GameController.Game.IsAdvanced)
			{
				// In advanced mode, for example with H = 4, Spite gains 20 HP after flipping.
				e = GainHP(CharacterCard, H * 5);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(e);
				}
				else
				{
					GameController.ExhaustCoroutine(e);
					yield return null;
				}
			}
			yield break;
		}

		private IEnumerator RegainHPDamageDealtResponse(DealDamageAction dd)
		{
			int amount = dd.Amount;
			// A dealt amount of zero skips healing entirely.
			if (amount > 0)
			{
				IEnumerator e = GainHP(CharacterCard, amount);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(e);
				}
				else
				{
					GameController.ExhaustCoroutine(e);
					yield return null;
				}
			}
			yield break;
		}

		private IEnumerator EndOfTurnPlayAndDealDamageResponse(PhaseChangeAction phaseChange)
		{
			IEnumerator e1 = PlayTheTopCardOfTheVillainDeckResponse(phaseChange);
			// Uses Spite as the source, a hero criterion, the value H - 1 and energy damage type.
			IEnumerator e2 = DealDamageToHighestHP(CharacterCard, 1, (Card c) => c.IsHero, H - 1, DamageType.Energy, false, false, null, 1, null, null);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(e1);
				yield return GameController.StartCoroutine(e2);
			}
			else
			{
				GameController.ExhaustCoroutine(e1);
				GameController.ExhaustCoroutine(e2);
				yield return null;
			}
			yield break;
		}

		private IEnumerator StartOfTurnCheckIfShouldFlipResponse(PhaseChangeAction phaseChange)
		{
			int drugsInPlay = base.GameController.FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsDrug, true).Count();
			// The comparison is exact, so six drugs in play would not trigger a flip.
			if (drugsInPlay == 5)
			{
				IEnumerator e = FlipCard(CharacterCardController);
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(e);
				}
				else
				{
					GameController.ExhaustCoroutine(e);
					yield return null;
				}
			}
			yield break;
		}

		private IEnumerator StartOfTurnAdvancedGainHPResponse(PhaseChangeAction phaseChange)
		{
			// For example, with H = 3, Spite gains 5 HP at each start of his turn in advanced
			// mode.
			IEnumerator e = GainHP(CharacterCard, H + 2);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(e);
			}
			else
			{
				GameController.ExhaustCoroutine(e);
				yield return null;
			}
			yield break;
		}

		private IEnumerator DealDamageInsteadOfPlayCardResponse(GameAction action)
		{
			string message = TurnTaker.Name + " would have played a card, but will instead deal damage.";
			// Counted before the action is cancelled; a single hero target would itself be the
			// lowest-HP target, so the message says no damage follows.
			int numTargets = FindCardsWhere((Card c) => c.IsInPlayAndNotUnderCard && c.IsHero && c.IsTarget).Count();
			if (numTargets == 1)
			{
				message = TurnTaker.Name + " will not play a card nor deal damage, as the only hero target in play is the hero target with the lowest HP.";
			}
			IEnumerator e1 = SendMessage(message, Priority.Low);
			IEnumerator e2 = CancelAction(action);
			if (UseUnityCoroutines)
			{
				yield return GameController.StartCoroutine(e1);
				yield return GameController.StartCoroutine(e2);
			}
			else
			{
				GameController.ExhaustCoroutine(e1);
				GameController.ExhaustCoroutine(e2);
				yield return null;
			}
			// Damage is dealt only when more than one hero target is in play; the card play is
			// cancelled either way.
			if (numTargets > 1)
			{
				// Deals 1 projectile damage to the one hero target with the lowest HP.
				IEnumerator e = DealDamage(CharacterCard, (Card c) => c.IsHero, 1, DamageType.Projectile, false, false, null, null, null, false, new TargetInfo(HighestLowestHP.LowestHP, 1, 1, (Card c) => c.IsHero));
				if (UseUnityCoroutines)
				{
					yield return GameController.StartCoroutine(e);
				}
				else
				{
					GameController.ExhaustCoroutine(e);
					yield return null;
				}
			}
			yield break;
		}
	}
}

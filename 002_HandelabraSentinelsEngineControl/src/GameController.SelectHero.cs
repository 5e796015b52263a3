/*
 * Coroutines that let a decision-making hero pick a hero and then make that hero act: discard
 * their hand, draw, move, play or destroy a card, use a power, deal damage, or receive a one-use
 * damage status effect. Most of them call SelectHeroTurnTaker, which builds a
 * SelectTurnTakerDecision, adds it to a results list, and resolves it. The caller then reads the
 * first completed decision's SelectedTurnTaker from that list and, if it is non-null, runs the
 * follow-up action. Every nested coroutine runs through the same switch: it is started as a Unity
 * coroutine when UseUnityCoroutines is set, and otherwise it is exhausted synchronously and then
 * null is yielded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller
{
    public partial class GameController
    {
		/// <summary>
		/// |Encounters| Make a hero discard their entire hand.
		/// </summary>
		public System.Collections.IEnumerator SelectHeroToDiscardTheirHand(HeroTurnTakerController decisionMaker, bool optionalSelectHero = false, bool optionalDiscardCards = true, bool allowAutoDecide = false, Func<TurnTaker, bool> additionalHeroCriteria = null, List<SelectTurnTakerDecision> storedResultsTurnTaker = null, List<Card> storedResultsCards = null, CardSource cardSource = null)
		{
			// A local list is created when the caller passes none, because the chosen hero can
			// only be read back from the decision stored in this list.
			if(storedResultsTurnTaker == null)
			{
				storedResultsTurnTaker = new List<SelectTurnTakerDecision>();
			}

			// Active heroes (hero turn takers that are not incapacitated or out of game) are
			// always required; the caller's criteria can only narrow that set further.
			Func<TurnTaker, bool> fullCriteria = null;
			if (additionalHeroCriteria != null)
            {
				fullCriteria = new Func<TurnTaker, bool>((TurnTaker tt) => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame && additionalHeroCriteria(tt));
			} else
            {
				fullCriteria = new Func<TurnTaker, bool>((TurnTaker tt) => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame);
			}

			// This uses the general SelectTurnTaker rather than SelectHeroTurnTaker, so
			// fullCriteria is the hero filter applied here.
			IEnumerator selectHeroEnumerator = SelectTurnTaker(decisionMaker, SelectionType.DiscardHand, optionalSelectHero, allowAutoDecide, storedResultsTurnTaker, fullCriteria, cardSource: cardSource);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(selectHeroEnumerator);
			}
			else
			{
				ExhaustCoroutine(selectHeroEnumerator);
				yield return null;
			}

			
			// Only the first stored decision is read, and its Completed flag is not checked. If no
			// hero was picked, SelectedTurnTaker is null and nothing is discarded.
			if (storedResultsTurnTaker.Count() > 0 && storedResultsTurnTaker.First().SelectedTurnTaker != null)
			{
				HeroTurnTakerController hero = FindHeroTurnTakerController(storedResultsTurnTaker.First().SelectedTurnTaker.ToHero());

				// Any cards discarded are collected into storedResultsCards when the caller
				// supplied that list.
				IEnumerator discardHandEnumerator = DiscardHand(hero, optionalDiscardCards, storedResultsCards, cardSource);
				if (UseUnityCoroutines)
				{
					yield return StartCoroutine(discardHandEnumerator);
				}
				else
				{
					ExhaustCoroutine(discardHandEnumerator);
					yield return null;
				}
			}
		}

		/// <summary>
		/// Select a hero, and cause them to draw a card.
		/// </summary>
		public IEnumerator SelectHeroToDrawCard(HeroTurnTakerController hero, bool optionalSelectHero = false, bool optionalDrawCard = true, bool allowAutoDecide = false, List<SelectTurnTakerDecision> storedResults = null, Func<TurnTaker, bool> additionalCriteria = null, int? numberOfCards = null, CardSource cardSource = null)
		{
			// A local list is created when none is given, so the chosen hero can still be read
			// back after the selection.
			if (storedResults == null)
			{
				storedResults = new List<SelectTurnTakerDecision>();
			}

			// numberOfCards is passed through to the decision along with the selection type.
			IEnumerator selectHeroEnumerator = SelectHeroTurnTaker(hero, SelectionType.DrawCard, optionalSelectHero, allowAutoDecide, storedResults, additionalCriteria, numberOfCards, cardSource);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(selectHeroEnumerator);
			}
			else
			{
				ExhaustCoroutine(selectHeroEnumerator);
				yield return null;
			}

			// Only a completed decision counts. An empty list, or a skipped optional choice, gives
			// null and nothing is drawn.
			TurnTaker turnTaker = storedResults.Where((SelectTurnTakerDecision d) => d.Completed).Select((SelectTurnTakerDecision d) => d.SelectedTurnTaker).FirstOrDefault();
			if (turnTaker != null)
			{
				IEnumerator drawCardEnumerator = DrawCard(turnTaker.ToHero(), optionalDrawCard, cardSource: cardSource);
				if (UseUnityCoroutines)
				{
					yield return StartCoroutine(drawCardEnumerator);
				}
				else
				{
					ExhaustCoroutine(drawCardEnumerator);
					yield return null;
				}
			}
		}

		/// <summary>
		/// Selects a hero and has that hero draw numberOfCards cards. Depending on the flags, the
		/// draws are all mandatory, all gated behind one yes/no question, or the first
		/// requiredDraws are forced and the rest are optional.
		/// </summary>
		public IEnumerator SelectHeroToDrawCards(HeroTurnTakerController hero, int numberOfCards = 1, bool optionalSelectHero = false, bool optionalDrawCards = true, int? requiredDraws = null, bool allowAutoDecide = false, List<SelectTurnTakerDecision> storedResults = null, Func<TurnTaker, bool> additionalCriteria = null, CardSource cardSource = null)
		{
			if (storedResults == null)
			{
				storedResults = new List<SelectTurnTakerDecision>();
			}

			IEnumerator selectHeroEnumerator = SelectHeroTurnTaker(hero, SelectionType.DrawCard, optionalSelectHero, allowAutoDecide, storedResults, additionalCriteria, numberOfCards, cardSource);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(selectHeroEnumerator);
			}
			else
			{
				ExhaustCoroutine(selectHeroEnumerator);
				yield return null;
			}

			// Only a completed decision counts. If no hero was picked, the method ends without
			// drawing.
			TurnTaker turnTaker = storedResults.Where((SelectTurnTakerDecision d) => d.Completed).Select((SelectTurnTakerDecision d) => d.SelectedTurnTaker).FirstOrDefault();
			if (turnTaker != null)
			{
				YesNoAmountDecision yesNo = null;
				// The action is built only so ShouldAutoDrawCards can judge it. It carries the
				// card source when there is one, and the game controller otherwise.
				DrawCardAction action = cardSource == null ? new DrawCardAction(this, hero.HeroTurnTaker) : new DrawCardAction(cardSource, hero.HeroTurnTaker);
				// When drawing is judged automatic, the draws are treated as mandatory and the
				// yes/no prompt below is skipped.
				if (ShouldAutoDrawCards(action, numberOfCards, true))
				{
					optionalDrawCards = false;
				}

				// One yes/no decision, owned by the selected hero, covers the whole batch of
				// draws. It is only asked when drawing is optional and no required count is set.
				if (optionalDrawCards && requiredDraws == null)
				{
					yesNo = new YesNoAmountDecision(this, FindTurnTakerController(turnTaker).ToHero(), SelectionType.DrawCard, numberOfCards, false, false, null, cardSource);
					IEnumerator yesNoEnumerator = MakeDecisionAction(yesNo);
					if (UseUnityCoroutines)
					{
						yield return StartCoroutine(yesNoEnumerator);
					}
					else
					{
						ExhaustCoroutine(yesNoEnumerator);
						yield return null;
					}
				}

				// yesNo is only null here when one of the first two conditions already holds, so
				// DidAnswerYes is only reached once a decision has been made.
				if (!optionalDrawCards || requiredDraws != null || DidAnswerYes(yesNo))
				{
					for (int i = 0; i < numberOfCards; i++)
					{
						bool thisTimeOptional = false;

						// Draws at an index of requiredDraws or higher become optional. With
						// requiredDraws = 1 and numberOfCards = 3, draw 0 is forced and draws 1
						// and 2 are optional.
						if(requiredDraws != null && requiredDraws <= i)
                        {
							thisTimeOptional = true;
                        }

						IEnumerator drawCardEnumerator = DrawCard(turnTaker.ToHero(), thisTimeOptional, cardSource: cardSource);
						if (UseUnityCoroutines)
						{
							yield return StartCoroutine(drawCardEnumerator);
						}
						else
						{
							ExhaustCoroutine(drawCardEnumerator);
							yield return null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Select a hero, and cause them to move a card from one location to another.
		/// </summary>
		public IEnumerator SelectHeroToMoveCard(HeroTurnTakerController hero, Func<HeroTurnTakerController, Location> fromLocation, Func<HeroTurnTakerController, Location> toLocation, bool optionalSelectHero = false, bool optionalMoveCard = true, bool allowAutoDecide = false, bool toBottom = false, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true, Func<TurnTaker, bool> additionalCriteria = null, List<SelectTurnTakerDecision> storedResults = null, CardSource cardSource = null)
		{
			// A local list is created when none is given, so the chosen hero can still be read
			// back after the selection.
			if (storedResults == null)
			{
				storedResults = new List<SelectTurnTakerDecision>();
			}

			IEnumerator selectHeroEnumerator = SelectHeroTurnTaker(hero, SelectionType.MoveCard, optionalSelectHero, allowAutoDecide, storedResults, additionalCriteria, null, cardSource);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(selectHeroEnumerator);
			}
			else
			{
				ExhaustCoroutine(selectHeroEnumerator);
				yield return null;
			}

			// Only a completed decision counts. If no hero was picked, nothing is moved.
			TurnTaker turnTaker = storedResults.Where((SelectTurnTakerDecision d) => d.Completed).Select((SelectTurnTakerDecision d) => d.SelectedTurnTaker).FirstOrDefault();
			if (turnTaker != null)
			{
				// Both location functions are evaluated against the chosen hero. The source
				// function is evaluated inside the card filter for each candidate card, while the
				// destination is computed once here.
				HeroTurnTakerController chosenOne = FindHeroTurnTakerController(turnTaker.ToHero());
				IEnumerator selectCardEnumerator = SelectAndMoveCard(chosenOne, (Card card) => card.Location == fromLocation(chosenOne), toLocation(chosenOne), toBottom, optionalMoveCard, isPutIntoPlay, playIfMovingToPlayArea, cardSource: cardSource);
				if (UseUnityCoroutines)
				{
					yield return StartCoroutine(selectCardEnumerator);
				}
				else
				{
					ExhaustCoroutine(selectCardEnumerator);
					yield return null;
				}
			}
		}

		/// <summary>
		/// Select a hero, and cause them to play a card from their hand.
		/// </summary>
		public IEnumerator SelectHeroToPlayCard(HeroTurnTakerController hero, bool optionalSelectHero = false, bool optionalPlayCard = true, bool allowAutoDecide = false, Func<TurnTaker, bool> additionalCriteria = null, List<SelectTurnTakerDecision> storedResultsTurnTaker = null, List<SelectCardDecision> storedResultsSelectCard = null, CardSource cardSource = null)
		{
			// A local list is created when none is given, so the chosen hero can still be read
			// back after the selection.
			if (storedResultsTurnTaker == null)
			{
				storedResultsTurnTaker = new List<SelectTurnTakerDecision>();
			}

			IEnumerator selectHeroEnumerator = SelectHeroTurnTaker(hero, SelectionType.PlayCard, optionalSelectHero, allowAutoDecide, storedResultsTurnTaker, additionalCriteria, null, cardSource);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(selectHeroEnumerator);
			}
			else
			{
				ExhaustCoroutine(selectHeroEnumerator);
				yield return null;
			}

			// Get the hero we chose, if any
			TurnTaker turnTaker = storedResultsTurnTaker.Where((SelectTurnTakerDecision d) => d.Completed).Select((SelectTurnTakerDecision d) => d.SelectedTurnTaker).FirstOrDefault();
			if (turnTaker != null)
			{
				HeroTurnTakerController selectedHero = FindTurnTakerController(turnTaker).ToHero();

				// The card is chosen from the selected hero's hand, and the selection is recorded
				// in storedResultsSelectCard when that list is supplied.
				IEnumerator playCard = this.SelectAndPlayCardFromHand(selectedHero, optionalPlayCard, storedResultsSelectCard, null, false, null, cardSource);
				if (UseUnityCoroutines)
				{
					yield return StartCoroutine(playCard);
				}
				else
				{
					ExhaustCoroutine(playCard);
					yield return null;
				}
			}
		}

		/// <summary>
		/// Select a hero, and ask them to destroy a card.
		/// </summary>
		public IEnumerator SelectHeroToDestroyCard(HeroTurnTakerController hero, Func<HeroTurnTakerController, LinqCardCriteria> cardCriteria, bool optionalSelectHero = false, bool optionalDestroyCard = true, bool allowAutoDecide = false, Func<TurnTaker, bool> additionalCriteria = null, List<SelectTurnTakerDecision> storedResultsTurnTaker = null, List<DestroyCardAction> storedResultsAction = null, CardSource cardSource = null)
		{
			// A local list is created when none is given, so the chosen hero can still be read
			// back after the selection.
			if (storedResultsTurnTaker == null)
			{
				storedResultsTurnTaker = new List<SelectTurnTakerDecision>();
			}

			IEnumerator selectHeroEnumerator = SelectHeroTurnTaker(hero, SelectionType.DestroyCard, optionalSelectHero, allowAutoDecide, storedResultsTurnTaker, additionalCriteria, null, cardSource);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(selectHeroEnumerator);
			}
			else
			{
				ExhaustCoroutine(selectHeroEnumerator);
				yield return null;
			}

			TurnTaker turnTaker = storedResultsTurnTaker.Where((SelectTurnTakerDecision d) => d.Completed).Select((SelectTurnTakerDecision d) => d.SelectedTurnTaker).FirstOrDefault();
			if (turnTaker != null)
			{
				// cardCriteria is a function of the selected hero, so which cards can be destroyed
				// depends on who was chosen.
				var selectedHero = FindTurnTakerController(turnTaker).ToHero();
				// Select and destroy a card for the selected hero
				selectHeroEnumerator = SelectAndDestroyCard(selectedHero, cardCriteria(selectedHero), optionalDestroyCard, storedResultsAction, cardSource);

				if (UseUnityCoroutines)
				{
					yield return StartCoroutine(selectHeroEnumerator);
				}
				else
				{
					ExhaustCoroutine(selectHeroEnumerator);
					yield return null;
				}
			}
		}

		/// <summary>
		/// |Encounters| Ask a hero to use a power.
		/// </summary>
		public IEnumerator SelectHeroToUsePower(HeroTurnTakerController hero, bool optionalSelectHero = false, bool optionalUsePower = false, bool allowAutoDecide = false, List<SelectTurnTakerDecision> storedResults = null, Func<TurnTaker, bool> additionalCriteria = null, bool omitHeroesWithNoUsablePowers = true, CardSource cardSource = null)
		{
			// A local list is created when none is given, so the chosen hero can still be read
			// back after the selection.
			if (storedResults == null)
			{
				storedResults = new List<SelectTurnTakerDecision>();
			}

			// The combined filter keeps a hero only if the caller's criteria (when given) accept
			// it. When omitHeroesWithNoUsablePowers is true, the hero must also have at least one
			// power usable this turn, so heroes with no usable power are never offered.
			var actualAdditionalCriteria = new Func<TurnTaker, bool>((TurnTaker t) => (additionalCriteria == null || additionalCriteria(t)) && (omitHeroesWithNoUsablePowers ? GetUsablePowersThisTurn(FindHeroTurnTakerController(t.ToHero())).Count() > 0 : true));
			IEnumerator selectHeroEnumerator = SelectHeroTurnTaker(hero, SelectionType.UsePower, optionalSelectHero, allowAutoDecide, storedResults, actualAdditionalCriteria, null, cardSource);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(selectHeroEnumerator);
			}
			else
			{
				ExhaustCoroutine(selectHeroEnumerator);
				yield return null;
			}

			// Get the hero we chose, if any
			TurnTaker turnTaker = storedResults.Where((SelectTurnTakerDecision d) => d.Completed).Select((SelectTurnTakerDecision d) => d.SelectedTurnTaker).FirstOrDefault();
			if (turnTaker != null)
			{
				HeroTurnTakerController selectedHero = FindTurnTakerController(turnTaker).ToHero();
				// The power is chosen and used by the selected hero, not by the hero who made the
				// selection.
				IEnumerator usePower = SelectAndUsePower(selectedHero, optionalUsePower, null, 1, true, null, cardSource);
				if (UseUnityCoroutines)
				{
					yield return StartCoroutine(usePower);
				}
				else
				{
					ExhaustCoroutine(usePower);
					yield return null;
				}
			}
		}

		/// <summary>
		/// |Encounters| Ask a hero to select a target and deal damage, and defaults the hero to not doing so.
		/// </summary>
		public IEnumerator SelectHeroToSelectTargetAndDealDamage(HeroTurnTakerController hero, int amount, DamageType type, bool isIrreducible = false, bool optionalSelectHero = false, bool optionalDealDamage = true, bool allowAutoDecide = false, List<SelectTurnTakerDecision> storedResults = null, CardSource cardSource = null)
		{
			// A local list is created when none is given, so the chosen hero can still be read
			// back after the selection.
			if (storedResults == null)
			{
				storedResults = new List<SelectTurnTakerDecision>();
			}

			// Only active heroes are offered. This method takes no caller criteria.
			IEnumerator selectHeroEnumerator = SelectHeroTurnTaker(hero, SelectionType.DealDamage, optionalSelectHero, allowAutoDecide, storedResults, additionalCriteria: (TurnTaker tt) => tt.IsHero && !tt.ToHero().IsIncapacitatedOrOutOfGame, cardSource: cardSource);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(selectHeroEnumerator);
			}
			else
			{
				ExhaustCoroutine(selectHeroEnumerator);
				yield return null;
			}

			// Get the hero we chose, if any
			TurnTaker turnTaker = GetSelectedTurnTaker(storedResults);
			if (turnTaker != null)
			{
				HeroTurnTakerController selectedHero = FindTurnTakerController(turnTaker).ToHero();

				// A required-target count of 0 lets the selected hero pick no target and deal no
				// damage. Null leaves the required count to SelectTargetsAndDealDamage.
				int? requiredTargets = null;
				if (optionalDealDamage)
                {
					requiredTargets = 0;
                }

				// The damage source is the selected hero's character card, and exactly one target
				// may be chosen. allowAutoDecide is forwarded to this target choice as well as to
				// the hero choice.
				selectHeroEnumerator = SelectTargetsAndDealDamage(selectedHero, selectedHero.CharacterCard, amount, type, 1, false, requiredTargets, isIrreducible, allowAutoDecide, false, null, null, null, null, null, false, null, cardSource);

				if (UseUnityCoroutines)
				{
					yield return StartCoroutine(selectHeroEnumerator);
				}
				else
				{
					ExhaustCoroutine(selectHeroEnumerator);
					yield return null;
				}
			}
		}

		/// <summary>
		/// Make a decision for which hero to pick for some action.
		/// </summary>
		public IEnumerator SelectHeroTurnTaker(HeroTurnTakerController hero, SelectionType selectionType, bool optional, bool allowAutoDecide, List<SelectTurnTakerDecision> storedResults, Func<TurnTaker, bool> additionalCriteria = null, int? numberOfCards = null, CardSource cardSource = null)
		{
			// Choices start as every hero turn taker whose character card is not flipped. The
			// caller's criteria are then applied on top, and cannot widen this set.
			IEnumerable<TurnTaker> choices = Game.TurnTakers.Where((TurnTaker t) => t.IsHero && !t.CharacterCard.IsFlipped);

			if (additionalCriteria != null)
			{
				choices = choices.Where(additionalCriteria);
			}

			// The decision is created and stored before any early exit, so callers always find a
			// decision in their list when they passed one.
			var decision = new SelectTurnTakerDecision(this, hero, choices, selectionType, optional, allowAutoDecide, numberOfCards, cardSource: cardSource);

			// A null list is allowed here, but the chosen hero is then unreachable by the caller.
			if (storedResults != null)
			{
				storedResults.Add(decision);
			}

			// If there are no choices, then we don't consider this a problem. We just don't continue our check.
			if (decision.Choices.Count() == 0)
			{
				// With no valid hero, the decision is left without a selection and the method
				// ends. Callers then read a null turn taker and skip their follow-up action.
				Log.Debug("There are no applicable heroes.");
				yield break;
			}

			// Don't need to check the hero choice if there is only one and it is required.
			if (decision.Choices.Count() == 1 && !optional)
			{
				// With exactly one valid hero and a required choice, that hero is assigned
				// directly and no decision is presented to the player. An optional choice is still
				// asked, even with one hero, so it can be declined.
				decision.SelectedTurnTaker = decision.Choices.First();   
				yield break;
			}

			IEnumerator decideEnumerator = MakeDecisionAction(decision);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(decideEnumerator);
			}
			else
			{
				ExhaustCoroutine(decideEnumerator);
				yield return null;
			}
		}

		/// <summary>
		/// |Encounters| Select a hero and cause them to increase the next damage they deal.
		/// </summary>
		public IEnumerator SelectHeroAndIncreaseNextDamageDealt(HeroTurnTakerController hero, int amountToIncrease, int numberOfUses = 1, Func<TurnTaker, bool> additionalCriteria = null, CardSource cardSource = null)
		{
			// The selection is forced (not optional, no auto-decide). The decision is still stored
			// here so the chosen hero can be read back below.
			List<SelectTurnTakerDecision> storedReults = new List<SelectTurnTakerDecision>();
			// Have the hero choose a target for the effect
			var coroutine = SelectHeroTurnTaker(hero, SelectionType.IncreaseDamage, optional: false, allowAutoDecide: false, storedReults, additionalCriteria: additionalCriteria, cardSource: cardSource);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(coroutine);
			}
			else
			{
				ExhaustCoroutine(coroutine);
				yield return null;
			}

			// If no hero qualified, no decision completes, tt is null, and no effect is added.
			TurnTaker tt = storedReults.Where((SelectTurnTakerDecision d) => d.Completed).Select((SelectTurnTakerDecision d) => d.SelectedTurnTaker).FirstOrDefault();
			if (tt != null)
			{
				IncreaseDamageStatusEffect effect = new IncreaseDamageStatusEffect(amountToIncrease);
				// The identifier joins the character card's string form with the source card's
				// identifier. When there is no source card, the null adds nothing to the string.
				effect.Identifier = "IncreaseNextDamageDealtBy" + tt.CharacterCard + "ThanksTo" + (cardSource != null && cardSource.Card != null ? cardSource.Card.Identifier : null);
				// The increase is keyed on the damage source: it applies to damage dealt by the
				// chosen hero's character card, for numberOfUses occurrences.
				effect.SourceCriteria.IsSpecificCard = tt.CharacterCard;
				effect.NumberOfUses = numberOfUses;

				coroutine = AddStatusEffect(effect, showMessage: true, cardSource: cardSource);
				if (UseUnityCoroutines)
				{
					yield return StartCoroutine(coroutine);
				}
				else
				{
					ExhaustCoroutine(coroutine);
					yield return null;
				}
			}
		}

		/// <summary>
		/// |Encounters| Select a hero and cause them to reduce the next damage they take.
		/// </summary>
		public IEnumerator SelectHeroAndReduceNextDamageTaken(HeroTurnTakerController hero, int amountToReduce, int numberOfUses = 1, Func<TurnTaker, bool> additionalCriteria = null, CardSource cardSource = null)
		{
			// The selection is forced in the same way as the increase variant, using the
			// ReduceDamage selection type.
			List<SelectTurnTakerDecision> storedReults = new List<SelectTurnTakerDecision>();
			// Have the hero choose a target for the effect
			var coroutine = SelectHeroTurnTaker(hero, SelectionType.ReduceDamage, optional: false, allowAutoDecide: false, storedReults, additionalCriteria: additionalCriteria, cardSource: cardSource);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(coroutine);
			}
			else
			{
				ExhaustCoroutine(coroutine);
				yield return null;
			}

			// If no hero qualified, no decision completes, tt is null, and no effect is added.
			TurnTaker tt = storedReults.Where((SelectTurnTakerDecision d) => d.Completed).Select((SelectTurnTakerDecision d) => d.SelectedTurnTaker).FirstOrDefault();
			if (tt != null)
			{
				ReduceDamageStatusEffect effect = new ReduceDamageStatusEffect(amountToReduce);
				// Unlike the increase variant, this effect is keyed on the damage target, so it
				// reduces damage taken by the chosen hero's character card. No identifier is set
				// on it.
				effect.TargetCriteria.IsSpecificCard = tt.CharacterCard;
				effect.NumberOfUses = numberOfUses;

				coroutine = AddStatusEffect(effect, showMessage: true, cardSource: cardSource);
				if (UseUnityCoroutines)
				{
					yield return StartCoroutine(coroutine);
				}
				else
				{
					ExhaustCoroutine(coroutine);
					yield return null;
				}
			}
		}
	}
}

/*
 * Decides whether a card may be played, and runs the damage, destruction, message, maximum-HP,
 * damage-type and turn-cycling steps as coroutines. Most methods build a GameAction whose source
 * is the given CardSource, or the controller itself when that is null, and pass it to DoAction.
 * Each nested enumerator is run with StartCoroutine when UseUnityCoroutines is set; otherwise
 * ExhaustCoroutine drains it at once and a single null is yielded. The damage and destroy wrappers
 * first settle exclusion lists, replacement damage sources from a TargetInfo and optional yes/no
 * decisions, then hand off to DoAction or to selection helpers such as SelectTargetsAndDealDamage
 * and SelectAndDestroyCards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
	public partial class GameController
	{
        /// <summary>
        /// Checks run in a fixed order and the first failure decides the result. When isPutIntoPlay
        /// is true, the blocking-card, turn-phase and status-effect checks are skipped and
        /// turnPhase is ignored, so only the limited and already-in-play checks can refuse. A null
        /// controller or a controller without a card yields CannotBecauseUnknown.
        /// </summary>
        public CanPlayCardResult CanPlayCard(CardController cc, bool isPutIntoPlay = false, TurnPhase turnPhase = null)
        {
            if (cc != null && cc.Card != null)
            {

                // Putting a card into play is not playing it, so the rules that restrict playing
                // are only consulted on this path.
                if (!isPutIntoPlay)
                {
                    //can't play it because other card
                    Card otherCard = DoesAnyCardPreventCardFromBeingPlayed(cc.Card);
                    if (otherCard != null)
                    {
                        return CanPlayCardResult.CannotBecauseOtherCard;
                    }

                    //uses the active turn phase to determine usage, as we already check if it is one of the active TurnTaker's cards
                    if (turnPhase == null)
                    {
                        // A null turnPhase falls back to the current phase, so callers asking "can
                        // this be played now" need not pass one.
                        turnPhase = ActiveTurnPhase;
                    }
                    if (!cc.CanBePlayedInTurnPhase(turnPhase))
                    {
                        return CanPlayCardResult.CannotBecauseCardText;
                    }

                    // Every active CannotPlayCardsStatusEffect is checked, and the first one whose
                    // turn-taker or card criteria match the card refuses the play.
                    var playerStatusEffects = from s in Game.StatusEffects
                                              where s is CannotPlayCardsStatusEffect
                                              select s;

                    foreach (var se in playerStatusEffects)
                    {
                        var typedStatusEffect = se as CannotPlayCardsStatusEffect;
                        // A criteria object without conditions is skipped entirely, so an effect
                        // that sets only card criteria never blocks a whole turn taker.
                        if (typedStatusEffect.TurnTakerCriteria.HasCriteria)
                        {
                            //use the predicate chain created by the status effect.
                            var turnTakerPredicate = typedStatusEffect.TurnTakerCriteria.GetExpression();
                            //if the current card's owning turntaker is restricted, this card cannot be played at all at this time
                            if (turnTakerPredicate(cc.Card.Owner))
                            {
                                return CanPlayCardResult.CannotBecauseStatusEffect;
                            }
                        }
                        if (typedStatusEffect.CardCriteria.HasCriteria)
                        {
                            //use the predicate chain created by the status effect.
                            var cardPredicate = typedStatusEffect.CardCriteria.GetExpression();
                            //statuses that restrict cards by their attributes will prevent select cards from being played alltogether
                            if (cardPredicate(cc.Card))
                            {
                                return CanPlayCardResult.CannotBecauseStatusEffect;
                            }
                        }
                    }
                }

                // IsLimitedAndInPlay also matches the card itself, so a limited card already in
                // play gets CannotBecauseLimitedAndInPlay here, not CannotBecauseAlreadyInPlay.
                if (cc.Card.IsLimited && IsLimitedAndInPlay(cc.Card))
                {
                    return CanPlayCardResult.CannotBecauseLimitedAndInPlay;
                }

                // IsInPlayAndNotUnderCard is used, so a card sitting under another card does not
                // count as already in play and can still pass this check.
                if (cc.Card.IsInPlayAndNotUnderCard)
                {
                    return CanPlayCardResult.CannotBecauseAlreadyInPlay;
                }

                return CanPlayCardResult.CanPlay;
            }
            return CanPlayCardResult.CannotBecauseUnknown;
        }

        /// <summary>
        /// Non-limited cards always return false. For a limited card, any card in play and not
        /// under another card with the same Identifier counts, the card itself included.
        /// </summary>
        public bool IsLimitedAndInPlay(Card card)
        {
            if (card.IsLimited)
            {
                return FindCardsWhere((otherCard) => otherCard.IsInPlayAndNotUnderCard && otherCard.Identifier == card.Identifier, true).Count() > 0;
            }
            return false;
        }


		/// <summary>
		/// Wraps the responder filter in a ChangeActionRespondersAction and performs it through
		/// DoAction, so the change passes through the normal action pipeline rather than altering
		/// the action directly.
		/// </summary>
		public IEnumerator ChangeActionResponders(GameAction action, Func<ITrigger, bool> responders, CardSource cardSource)
		{
			ChangeActionRespondersAction changeResponders = null;
			if (cardSource != null)
			{
				changeResponders = new ChangeActionRespondersAction(cardSource, action, responders);
			}
			else
			{
				changeResponders = new ChangeActionRespondersAction(this, action, responders);
			}
			var doActionE = DoAction(changeResponders);
			// This branch choice repeats in every method here: with Unity coroutines the nested
			// enumerator is scheduled and awaited, and otherwise it is run to completion
			// synchronously.
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(doActionE);
			}
			else
			{
				ExhaustCoroutine(doActionE);
				// Yielding null after exhausting keeps the caller's iteration moving by one step,
				// just as the Unity branch yields once.
				yield return null;
			}
			yield break;
		}

		/// <summary>
		/// Messages go out as MessageAction objects through DoAction, with the CardSource, or the
		/// controller when none is given, as their origin; showCardSource and associatedCards are
		/// passed through unchanged.
		/// </summary>
		public IEnumerator SendMessageAction(string message, Priority priority, CardSource cardSource, IEnumerable<Card> associatedCards = null, bool showCardSource = false)
		{
			MessageAction action = null;
			if (cardSource != null)
			{
				action = new MessageAction(cardSource, message, priority, associatedCards, showCardSource);
			}
			else
			{
				action = new MessageAction(this, message, priority, associatedCards, showCardSource);
			}
			var messageE = DoAction(action);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(messageE);
			}
			else
			{
				ExhaustCoroutine(messageE);
				yield return null;
			}
			yield break;
		}

        /// <summary>
        /// When no OnSendMessageInvoker is registered this finishes without yielding anything, so
        /// the message is simply not shown.
        /// </summary>
        public IEnumerator SendMessageEvent(MessageAction action)
        {
            if (OnSendMessageInvoker != null)
            {
                var e = OnSendMessageInvoker(action);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(e);
                }
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
            yield break;
        }

		/// <summary>
		/// Performs a ChangeDamageTypeAction on an existing DealDamageAction, so the change can
		/// itself be responded to before it takes effect.
		/// </summary>
		public IEnumerator ChangeDamageType(DealDamageAction dealDamage, DamageType damageType, CardSource cardSource = null)
		{
			ChangeDamageTypeAction action = null;
			if (cardSource != null)
			{
				action = new ChangeDamageTypeAction(cardSource, dealDamage, damageType);
			}
			else
			{
				action = new ChangeDamageTypeAction(this, dealDamage, damageType);
			}
			var changeTypeE = DoAction(action);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(changeTypeE);
			}
			else
			{
				ExhaustCoroutine(changeTypeE);
				yield return null;
			}
			yield break;
		}

		/// <summary>
		/// amount and alsoSetHP are passed straight to ChangeMaximumHPAction, and how HP follows
		/// the new maximum is left to that action.
		/// </summary>
		public IEnumerator ChangeMaximumHP(Card card, int amount, bool alsoSetHP, CardSource cardSource = null)
		{
			ChangeMaximumHPAction action = null;
			if (cardSource != null)
			{
				action = new ChangeMaximumHPAction(cardSource, card, amount, alsoSetHP);
			}
			else
			{
				action = new ChangeMaximumHPAction(this, card, amount, alsoSetHP);
			}
			var doActionE = DoAction(action);
			if (UseUnityCoroutines)
			{
				yield return StartCoroutine(doActionE);
			}
			else
			{
				ExhaustCoroutine(doActionE);
				yield return null;
			}
			yield break;
		}

        /// <summary>
        /// For each of the times requested, this steps through phases until the next turn taker's
        /// turn begins. Zero or a negative value does nothing.
        /// </summary>
        public IEnumerator CyclePhasesToNextTurn(int times = 1)
        {
            int i = 0;
            while (i < times)
            {
                // The active turn taker is captured before stepping, so the check after the loop
                // can tell whether the turn actually passed to someone else.
                TurnTaker nowTurnTaker = ActiveTurnTaker;
                //loop through all phases until the one that belongs to the next turn taker is found
                TurnTaker turnTaker = Game.FindNextTurnTaker();
                // The target is the first phase of the next turn taker, found once per pass before
                // any phase is entered.
                TurnPhase turnPhase = turnTaker.TurnPhases.First();
                // The loop stops when that target phase is the next one, leaving the active phase
                // as the one just before it. It also stops as soon as the game is over.
                while (Game.FindNextTurnPhase() != turnPhase && !IsGameOver)
                {
                    var newPhaseEnumerator = EnterNextTurnPhase();
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(newPhaseEnumerator);
                    }
                    else
                    {
                        ExhaustCoroutine(newPhaseEnumerator);
                        yield return null;
                    }
                }
                //if the TurnTaker did not change this is likely a turn cycle that was acompanied by an advancement
                if (nowTurnTaker == ActiveTurnTaker && ActiveTurnPhase.Phase == Phase.End)
                {
                    // When the loop ended with the same turn taker still active and sitting on its
                    // End phase, one more step enters the next turn taker's first phase,
                    // completing the cycle.
                    var newPhaseEnumerator = EnterNextTurnPhase();
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(newPhaseEnumerator);
                    }
                    else
                    {
                        ExhaustCoroutine(newPhaseEnumerator);
                        yield return null;
                    }
                }
                i++;
            }
        }


        /// <summary>
        /// Each target that meets the criteria deals itself the damage, in the order the hero
        /// chooses.
        /// </summary>
        public IEnumerator DealDamageToSelf(HeroTurnTakerController hero, Func<Card, bool> targetCriteria, int amount, DamageType type, CardSource cardSource = null)
        {
            // The target count is left as null, so every card that matches the criteria and is
            // targetable is offered. Each chosen card is both source and target of its own damage.
            var decision = new SelectTargetsDecision(this, hero, (Card c) => IsTargetable(c) && targetCriteria(c), numberOfCards: null, amount: amount, damageType: type, selectionType: SelectionType.DealDamageSelf, cardSource: cardSource);
            // This method is not an iterator, so the decision is built as soon as the method is
            // called, and only the returned enumerator does the selecting and damaging.
            return SelectCardsAndDoAction(decision, (SelectCardDecision d) => DealDamage(d.SelectedCard, d.SelectedCard, amount, type, cardSource: cardSource), cardSource: cardSource);
        }

        public IEnumerator DealDamageToSelf(HeroTurnTakerController hero, Func<Card, bool> targetCriteria, Func<Card, int?> dynamicAmount, DamageType type, CardSource cardSource = null)
        {
            // Same as the fixed-amount overload, but dynamicAmount is evaluated per card and also
            // passed to the damage itself.
            var decision = new SelectTargetsDecision(this, hero, (Card c) => IsTargetable(c) && targetCriteria(c), numberOfCards: null, dynamicAmount: dynamicAmount, damageType: type, selectionType: SelectionType.DealDamageSelf, cardSource: cardSource);
            return SelectCardsAndDoAction(decision, (SelectCardDecision d) => DealDamage(d.SelectedCard, d.SelectedCard, dynamicAmount, type, cardSource: cardSource), cardSource: cardSource);
        }


        public IEnumerator DealDamage(HeroTurnTakerController hero, Card source, Func<Card, bool> targetCriteria, int amount, DamageType type, bool isIrreducible = false, bool optional = false, List<DealDamageAction> storedResults = null, IEnumerable<DealDamageAction> followUpDamageInformation = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, bool selectTargetsEvenIfCannotPerformAction = false, TargetInfo exceptFor = null, TargetInfo damageSourceInfo = null, CardSource cardSource = null)
        {
            // The criteria are wrapped so the exclusion filter below can be added without changing
            // the caller's predicate.
            Func<Card, bool> fullCriteria = (c) => targetCriteria(c);
            if (exceptFor != null)
            {
                List<Card> exceptions = new List<Card>();
                // A damage action with a null target is passed in as context so the TargetInfo can
                // resolve which cards to exclude. The resolved cards go into exceptions.
                var exceptE = exceptFor.GetTargets(this, exceptions, new DealDamageAction(cardSource, source, null, amount, type, isIrreducible), cardSource);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(exceptE);
                }
                else
                {
                    ExhaustCoroutine(exceptE);
                    yield return null;
                }
                // This is built only after the exclusions have been resolved, and the lambda
                // captures the list, so excluded cards fail the criteria even when they otherwise
                // match.
                fullCriteria = (c) => targetCriteria(c) && !exceptions.Contains(c);
            }

            //origin info
            if (damageSourceInfo != null)
            {
                // The damage source can be replaced by a card resolved from damageSourceInfo,
                // using a damage action with no source and no target as context.
                List<Card> storedDamageSource = new List<Card>();
                {
                    var e = damageSourceInfo.GetTargets(this, storedDamageSource, new DealDamageAction(cardSource, null, null, amount, type, isIrreducible), cardSource);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(e);
                    }
                    else
                    {
                        ExhaustCoroutine(e);
                        yield return null;
                    }
                }
                // Only the first resolved card is used. If nothing is resolved, the source passed
                // in is kept. For example, if the TargetInfo resolves two cards, the first becomes
                // the source and the second is ignored.
                if (storedDamageSource.FirstOrDefault() != null)
                {
                    source = storedDamageSource.First();
                }
            }

            // With numberOfTargets and requiredTargets both null, the selection helper decides how
            // many of the matching targets are hit.
            var dealE = SelectTargetsAndDealDamage(hero, source, amount, type, numberOfTargets: null, requiredTargets: null, optional: optional, isIrreducible: isIrreducible, additionalCriteria: fullCriteria, storedResultsDamage: storedResults, followUpDamageInformation: followUpDamageInformation, addStatusEffect: addStatusEffect, selectTargetsEvenIfCannotDealDamage: selectTargetsEvenIfCannotPerformAction, cardSource: cardSource);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(dealE);
            }
            else
            {
                ExhaustCoroutine(dealE);
                yield return null;
            }

            yield break;
        }


        public IEnumerator DealDamage(HeroTurnTakerController hero, Card source, Func<Card, bool> targetCriteria, Func<Card, int?> dynamicAmount, DamageType type, bool isIrreducible = false, bool optional = false, List<DealDamageAction> storedResults = null, Func<Card, IEnumerable<DealDamageAction>> dynamicFollowUpDamageInformation = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, bool selectTargetsEvenIfCannotPerformAction = false, Func<int> dynamicNumberOfTargets = null, TargetInfo damageSourceInfo = null, CardSource cardSource = null)
        {
            // Unlike the fixed-amount overload, this one has no exceptFor step and does not
            // resolve damageSourceInfo itself. It passes damageSourceInfo and the dynamic target
            // count down to SelectTargetsAndDealDamage.
            var dealE = SelectTargetsAndDealDamage(hero, source, dynamicAmount, type, dynamicNumberOfTargets: dynamicNumberOfTargets, requiredTargets: null, optional: optional, isIrreducible: isIrreducible, additionalCriteria: targetCriteria, storedResultsDamage: storedResults, dynamicFollowUpDamageInformation: dynamicFollowUpDamageInformation, addStatusEffect: addStatusEffect, selectTargetsEvenIfCannotDealDamage: selectTargetsEvenIfCannotPerformAction, damageSourceInfo: damageSourceInfo, cardSource: cardSource);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(dealE);
            }
            else
            {
                ExhaustCoroutine(dealE);
                yield return null;
            }

            yield break;
        }

        public IEnumerator DealDamage(Card source, Card target, Func<Card, int?> dynamicAmount, DamageType type, bool isIrreducible = false, bool optional = false, List<DealDamageAction> storedResults = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, TargetInfo damageSourceInfo = null, CardSource cardSource = null)
        {
            // An untargetable or null target makes the whole call do nothing: no source lookup, no
            // stored result and no decision.
            if (IsTargetable(target))
            {
                //origin info
                if (source == null && damageSourceInfo != null)
                {
                    List<Card> storedDamageSource = new List<Card>();
                    {
                        var e = damageSourceInfo.GetTargets(this, storedDamageSource, new DealDamageAction(cardSource, null, null, dynamicAmount, type, isIrreducible), cardSource);
                        if (UseUnityCoroutines)
                        {
                            yield return StartCoroutine(e);
                        }
                        else
                        {
                            ExhaustCoroutine(e);
                            yield return null;
                        }
                    }
                    if (storedDamageSource.FirstOrDefault() != null)
                    {
                        source = storedDamageSource.First();
                    }
                }
                DealDamageAction dealDamageAction = null;
                // The action is created before the optional decision so the yes/no prompt can show
                // the exact damage being offered.
                if (cardSource != null)
                {
                    dealDamageAction = new DealDamageAction(cardSource, source, target, dynamicAmount, type, isIrreducible, addStatusEffect: addStatusEffect);
                }
                else
                {
                    dealDamageAction = new DealDamageAction(this, source, target, dynamicAmount, type, isIrreducible, addStatusEffect: addStatusEffect);
                }
                // The action is recorded before it is performed. It is recorded even if the player
                // declines the optional damage, so callers should check its outcome instead of
                // assuming damage was dealt.
                if (storedResults !=  null)
                {
                    storedResults.Add(dealDamageAction);
                }

                YesNoDecision yesNo = null;
                if (optional)
                {
                    // Optional damage reads the decision maker from cardSource.CardController, so
                    // optional calls need a non-null cardSource.
                    HeroTurnTakerController hero = cardSource.CardController.DecisionMaker;
                    yesNo = new YesNoDecision(this, hero, SelectionType.DealDamage, false, dealDamageAction, cardSource);
                    IEnumerator yesNoE = MakeDecisionAction(yesNo);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(yesNoE);
                    }
                    else
                    {
                        ExhaustCoroutine(yesNoE);
                        yield return null;
                    }
                }
                // Damage proceeds when it is mandatory or when the yes/no answer was yes.
                if (!optional || DidAnswerYes(yesNo))
                {
                    var actionEnumerator = DoAction(dealDamageAction);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(actionEnumerator);
                    }
                    else
                    {
                        ExhaustCoroutine(actionEnumerator);
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the dynamic-amount overload, this one resolves damageSourceInfo whenever it is
        /// given, even if a source was passed, and does so before the target is checked.
        /// </summary>
        public IEnumerator DealDamage(Card source, Card target, int amount, DamageType type, bool isIrreducible = false, bool optional = false, List<DealDamageAction> storedResults = null, Func<DealDamageAction, IEnumerator> addStatusEffect = null, TargetInfo damageSourceInfo = null, CardSource cardSource = null)
        {
            //origin info
            if (damageSourceInfo != null)
            {
                List<Card> storedDamageSource = new List<Card>();
                {
                    var e = damageSourceInfo.GetTargets(this, storedDamageSource, new DealDamageAction(cardSource, null, null, amount, type, isIrreducible), cardSource);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(e);
                    }
                    else
                    {
                        ExhaustCoroutine(e);
                        yield return null;
                    }
                }
                if (storedDamageSource.FirstOrDefault() != null)
                {
                    source = storedDamageSource.First();
                }
            }

            // The remaining steps need a targetable target. The source lookup above has already
            // run either way.
            if (IsTargetable(target))
            {
                DealDamageAction dealDamageAction = null;
                if (cardSource != null)
                {
                    dealDamageAction = new DealDamageAction(cardSource, source, target, amount, type, isIrreducible, addStatusEffect);
                }
                else
                {
                    dealDamageAction = new DealDamageAction(this, source, target, amount, type, isIrreducible, addStatusEffect);
                }
                // As in the other overload, the action is stored before it is performed or
                // declined.
                if (storedResults != null)
                {
                    storedResults.Add(dealDamageAction);
                }

                YesNoDecision yesNo = null;
                if (optional)
                {
                    // The yes/no goes to the hero controller of the card source. If there is none,
                    // it goes to the target's owner when that owner is a hero; otherwise the
                    // decision has no hero.
                    HeroTurnTakerController hero = cardSource.HeroTurnTakerController;
                    if(hero == null)
                    {
                        // For example, optional damage from a villain card to a hero's target asks
                        // that hero. Optional damage to a villain target from a source without a
                        // hero controller is decided with a null hero.
                        if (target.Owner.IsHero)
                        {
                            hero = FindHeroTurnTakerController(target.Owner.ToHero());
                        }
                        else
                        {
                            hero = null;
                        }
                    }
                    yesNo = new YesNoDecision(this, hero, SelectionType.DealDamage, false, dealDamageAction, cardSource);
                    IEnumerator yesNoE = MakeDecisionAction(yesNo);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(yesNoE);
                    }
                    else
                    {
                        ExhaustCoroutine(yesNoE);
                        yield return null;
                    }
                }
                if (!optional || DidAnswerYes(yesNo))
                {
                    var actionEnumerator = DoAction(dealDamageAction);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(actionEnumerator);
                    }
                    else
                    {
                        ExhaustCoroutine(actionEnumerator);
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// A target must be non-null, be a target, and be in play but not under another card. Cards
        /// under other cards are excluded even though they are in play.
        /// </summary>
        private bool IsTargetable(Card target)
        {
            return target != null && target.IsTarget && target.IsInPlayAndNotUnderCard;
        }

        /// <summary>
        /// Indestructibility is checked first, and then only a message is sent; nothing is
        /// destroyed and storedResults is left unchanged.
        /// </summary>
        public IEnumerator DestroyCard(CardController cardToDestroy, List<DestroyCardAction> storedResults = null, string overrideOutput = null, bool? showOutput = null, GameAction actionSource = null, CardSource cardSource = null)
        {
            CardController indestructibleCardController = DoesAnyCardControllerMakeAnotherCardIndestructible(cardToDestroy.Card);
            if (indestructibleCardController != null)
            {
                string message;
                // The wording differs depending on whether the card protects itself or another
                // card protects it.
                if(indestructibleCardController == cardToDestroy)
                {
                    message = cardToDestroy.Card.Title + " is indestructible.";
                }
                else
                {
                    message = indestructibleCardController.Card.Title + " made " + cardToDestroy.Card.Title + " indestructible.";
                }
                // The message is attributed to the protecting card, so it shows as coming from
                // that card rather than from whatever tried the destruction.
                var messageE = SendMessageAction(message, Priority.Medium, new CardSource(indestructibleCardController));
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(messageE);
                }
                else
                {
                    ExhaustCoroutine(messageE);
                    yield return null;
                }
            }
            else if (cardToDestroy != null && !cardToDestroy.IsBeingDestroyed)
            {
                // A card already being destroyed is skipped without an action or stored result, so
                // a second destruction of the same card during the first does not run twice.
                DestroyCardAction destroyAction = null;
                if (cardSource != null)
                {
                    destroyAction = new DestroyCardAction(cardSource, cardToDestroy, overrideOutput, actionSource);
                }
                else
                {
                    destroyAction = new DestroyCardAction(this, cardToDestroy, overrideOutput, actionSource);
                }
                // showOutput stays null unless the caller sets it, and the action treats it as its
                // own setting.
                destroyAction.ShowOutput = showOutput;
                var actionEnumerator = DoAction(destroyAction);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(actionEnumerator);
                }
                else
                {
                    ExhaustCoroutine(actionEnumerator);
                    yield return null;
                }
                // Unlike the damage methods, the destroy action is stored only after it has been
                // performed.
                if (storedResults != null)
                {
                    storedResults.Add(destroyAction);
                }

                // The defeat check runs after every performed destruction. A hero counts as
                // defeated when it is incapacitated or out of game, or when its character card's
                // location is out of game. With no heroes at all, All returns true and the game
                // ends in defeat.
                if (AllHeroes.All((hero) => hero.IsIncapacitatedOrOutOfGame ||
                        hero.CharacterCard.Location.IsOutOfGame))
                {
                    string defeat = "All heroes have been defeated.";
                    var gameOverE = GameOver(EndingResult.HeroesDestroyedDefeat, defeat, null);
                    if (UseUnityCoroutines)
                    {
                        yield return StartCoroutine(gameOverE);
                    }
                    else
                    {
                        ExhaustCoroutine(gameOverE);
                        yield return null;
                    }
                }
            }
            yield break;
        }

        /// <summary>
        /// optional defaults to true, so the hero is asked unless the caller says otherwise. A "no"
        /// answer skips the destruction and leaves storedResults untouched.
        /// </summary>
        public IEnumerator DestroyCard(HeroTurnTakerController hero, CardController cardToDestroy, bool optional = true, List<DestroyCardAction> storedResults = null, string overrideOutput = null, CardSource cardSource = null)
        {
            YesNoCardDecision yesNo = null;
            if (optional)
            {
                // A YesNoCardDecision is used so the prompt shows the specific card at stake.
                yesNo = new YesNoCardDecision(this, hero, SelectionType.DestroyCard, cardToDestroy.Card, cardSource: cardSource);
                var askYesNo = MakeDecisionAction(yesNo);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(askYesNo);
                }
                else
                {
                    ExhaustCoroutine(askYesNo);
                    yield return null;
                }
            }
            if (!optional || DidAnswerYes(yesNo))
            {
                // The inner call does not receive showOutput or actionSource, so those stay at
                // their defaults on this path.
                var destroyE = DestroyCard(cardToDestroy, storedResults: storedResults, overrideOutput: overrideOutput, cardSource: cardSource);
                if (UseUnityCoroutines)
                {
                    yield return StartCoroutine(destroyE);
                }
                else
                {
                    ExhaustCoroutine(destroyE);
                    yield return null;
                }
            }
            yield break;
        }

        /// <summary>
        /// Destroys all in-play cards that match cardsToDestroy, in an order the decision maker
        /// chooses. autoDecide and showOutput are accepted, but this method does not pass them on.
        /// </summary>
        public IEnumerator DestroyCards(HeroTurnTakerController decisionMaker, Func<Card, bool> cardsToDestroy, bool autoDecide = false, List<Card> storedResults = null, bool? showOutput = null, CardSource cardSource = null)
        {
            // The count taken here is how many cards are chosen, so every matching card is
            // destroyed; the order is the decision maker's.
            var selectCards = from c in FindCardsWhere((c) => c.IsInPlay)
                              where cardsToDestroy(c)
                              select c;
            // This collects the destroy actions from the selection so the chosen cards can be read
            // back afterwards.
            List<DestroyCardAction> destroyDecisions = new List<DestroyCardAction>();
            // The query is deferred, and Count() runs it once here. For example, three matching
            // in-play cards give a required count of 3. Cards that start matching after this point
            // are not added to the count.
            var destroyE = SelectAndDestroyCards(decisionMaker, new LinqCardCriteria(cardsToDestroy), selectCards.Count(), storedResultsAction: destroyDecisions, cardSource: cardSource);
            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(destroyE);
            }
            else
            {
                ExhaustCoroutine(destroyE);
                yield return null;
            }
            if (storedResults != null)
            {
                // The chosen cards are returned, taken from the destroy actions, so a card that
                // was chosen but then protected from destruction is still in storedResults.
                foreach(var result in destroyDecisions)
                {
                    // Each entry adds the destroy action's CardToDestroy.Card, so the list holds
                    // Card objects rather than controllers or actions.
                    storedResults.Add(result.CardToDestroy.Card);
                }
            }
        }
    }
}

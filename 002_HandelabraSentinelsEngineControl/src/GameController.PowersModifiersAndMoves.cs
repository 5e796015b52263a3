/*
 * Wraps the engine's game actions (ending a turn, changing damage and HP gain, adding phase
 * actions or power uses, making decisions, moving cards) and runs each one through DoAction. It
 * also answers queries about which powers, abilities and hand cards a hero can use right now.
 * Every coroutine method drives its inner enumerator the same way. When UseUnityCoroutines is set,
 * it hands the enumerator to StartCoroutine. Otherwise it runs the enumerator to completion with
 * ExhaustCoroutine and then yields a single null, so callers see one step either way. MoveCard is
 * the shared step under the batch moves, and the Notify methods are what fan a finished action out
 * to listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Debug = System.Diagnostics.Debug;


namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Main driver and rules enforcer of the game.
    /// </summary>
    public partial class GameController
    {
        #region Methods
        
        /// <summary>
        /// Return the cards in the hero's hand that are limited and already in play.
        /// </summary>
        /// <param name="heroController">HeroTurnTakerController</param>
        /// <returns>IEnumerable{Card}</returns>
        public IEnumerable<Card> GetLimitedCardsInPlay(HeroTurnTakerController heroController)
        {
            // The query is lazy LINQ, so IsLimitedAndInPlay is checked when the caller enumerates
            // the result, not when this method returns. Cards that enter or leave play in between
            // are judged by the state at that later time.
            return heroController.HeroTurnTaker.Hand.Cards.Where((Card card) => IsLimitedAndInPlay(card));
        }

        /// <summary>
        /// Return all the cards the hero could play, considering limit rules.
        /// </summary>
        /// <param name="heroController">HeroTurnTakerController</param>
        /// <returns>IEnumerable{Card}</returns>
        public IEnumerable<Card> GetPlayableCardsInHand(HeroTurnTakerController heroController, bool isPutIntoPlay = false, TurnPhase turnPhase = null)
        {
            // A card is kept only when CanPlayCard returns exactly CanPlay; every other result
            // drops it. isPutIntoPlay and turnPhase are passed through unchanged, so the same hand
            // can give different answers in different phases. Like the method above, the filter
            // runs lazily when the result is enumerated.
            return heroController.HeroTurnTaker.Hand.Cards.Where((Card card) => CanPlayCard(FindCardController(card), isPutIntoPlay, turnPhase) == CanPlayCardResult.CanPlay);
        }

        /// <summary>
        /// Returns an IEnumerable of ITrigger's which 
        /// meet the condition set by the parameterized Func.
        /// </summary>
        /// <param name="criteria">A Func to determine if an ITrigger meets the condition.</param>
        /// <returns>IEnumerable[ITrigger]</returns>
        public IEnumerable<ITrigger> GetTriggers(Func<ITrigger, bool> criteria)
        {
            // Delegates straight to the trigger manager. The criteria function is applied there,
            // so it should not change game state.
            return this._triggerManager.GetTriggers(criteria);
        }

        /// <summary>
        /// Collects powers from the hero's own play area only; cards under other cards are skipped.
        /// When eliminateUsedPowers is true, a power is dropped once the journal shows it was used
        /// this turn. Passing false returns every power regardless of use.
        /// </summary>
        public IEnumerable<Power> GetUsablePowersThisTurn(HeroTurnTakerController heroController, bool eliminateUsedPowers = true)
        {
            List<Power> result = new List<Power>();
            // The false argument is passed into FindCardControllersWhere unchanged. The filter
            // compares Location with the hero's PlayArea, so cards the hero owns in another
            // player's play area are not included.
            foreach (CardController cardController in this.FindCardControllersWhere((Card c) => c.IsInPlayAndNotUnderCard && c.Location == heroController.TurnTaker.PlayArea, false))
            {
                var powers = this.GetAllPowersForCardController(cardController);
                // powers is a List built by GetAllPowersForCardController, so Count() and
                // ElementAt(i) here walk a materialized list rather than re-running a query on
                // each pass.
                for (int i = 0; i < powers.Count(); i++)
                {
                    Power power = powers.ElementAt(i);
                    // Short-circuit: with eliminateUsedPowers false, the journal lookup is never
                    // made.
                    if (!eliminateUsedPowers || !this.HasPowerBeenUsedThisTurn(power))
                    {
                        result.Add(power);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The ttc argument is only recorded on each ActivatableAbility. The cards themselves come
        /// from any play area, as long as they are in play and not under another card.
        /// </summary>
        public IEnumerable<ActivatableAbility> GetActivatableAbilitiesInPlay(TurnTakerController ttc, string abilityKey)
        {
            List<ActivatableAbility> result = new List<ActivatableAbility>();

            // HasActivatableAbility filters by the key first, so cards without that ability add
            // nothing to the result.
            IEnumerable<CardController> cards = GetAllCardControllers().Where(cc => cc.Card.IsInPlayAndNotUnderCard && cc.Card.HasActivatableAbility(abilityKey));
            foreach (CardController card in cards)
            {
                // A card can carry the same ability key several times. Each copy gets its own
                // entry with index i, so a card with two copies yields entries 0 and 1.
                for (int i = 0; i < card.Card.GetNumberOfActivatableAbilities(abilityKey); i++)
                    result.Add(new ActivatableAbility(ttc, card, abilityKey, card.ActivateAbility(abilityKey), i, new CardSource(card)));
            }

            return result;
        }

        /// <summary>
        /// Builds the full power list for one card. Its own printed powers come first, with indices
        /// 0 to NumberOfPowers-1. After them come powers that other in-play cards contribute to it.
        /// HasPowerBeenUsedThisTurn and GetUsablePowersThisTurn rely on the index and contribution
        /// flag set here.
        /// </summary>
        public IEnumerable<Power> GetAllPowersForCardController(CardController cc)
        {
            List<Power> result = new List<Power>();
            if (cc.Card.HasPowers)
            {
                for (int i = 0; i < cc.Card.NumberOfPowers; i++)
                {
                    // try to find the hero turn taker controller. Use the owner of the card's location if not found.
                    HeroTurnTakerController power_htc = cc.HeroTurnTakerController;
                    // When the controller has no hero controller, the owner of the card's current
                    // location is used instead, but only when that owner is a hero. Otherwise
                    // power_htc stays null and the Power is built without a hero.
                    if (power_htc == null && cc.Card.Location.OwnerTurnTaker.IsHero)
                        power_htc = FindHeroTurnTakerController(cc.Card.Location.OwnerTurnTaker.ToHero());
                    result.Add(new Power(power_htc, cc, cc.Card.Definition.Powers.ElementAt(i), cc.UsePower(i), i, new CardSource(cc)));
                }
            }

            // Only controllers registered in the AddsPowers list are asked for contributions, and
            // only while their card is in play and not under another card. A contributor that
            // returns null adds nothing.
            foreach (CardController cardController in this._cardControllerLists[CardControllerListType.AddsPowers].Where(CC => CC.Card.IsInPlayAndNotUnderCard))
            {
                IEnumerable<Power> powers = cardController.ContributePowersToCardController(cc);
                if (powers != null)
                {
                    foreach (var power in powers)
                    {
                        // This flag makes HasPowerBeenUsedThisTurn also compare the journal's
                        // CardSource. A contributed power can share its index with a printed
                        // power, and without the flag the two would be counted as the same power.
                        power.IsContributionFromOtherCard = true;
                        result.Add(power);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads this turn's UsePower journal entries on every call. In GetUsablePowersThisTurn,
        /// that means one journal scan per power checked.
        /// </summary>
        private bool HasPowerBeenUsedThisTurn(Power power)
        {
            List<UsePowerJournalEntry> usePowerEntries = Game.Journal.UsePowerEntriesThisTurn().ToList();

            // An entry matches when the card, power index and a NumberOfUses of zero all agree.
            // For a contributed power, the entry's CardSource must also be the contributing card.
            // Example: a power at index 0 that card X contributes counts as used only if an entry
            // names X as its source.
            bool flag = usePowerEntries.Any((p) => (p.CardWithPower == power.CardController.Card
                        && p.PowerIndex == power.Index
                        && p.NumberOfUses == 0
                        && (!power.IsContributionFromOtherCard || p.CardSource == power.CardSource.Card)));

            return flag;
        }

        /// <summary>
        /// Immediately end the current turn.
        /// </summary>
        /// <param name="cardSource">The card causing the turn to end.</param>
        public IEnumerator ImmediatelyEndTurn(TurnTakerController ttc, CardSource cardSource = null)
        {
            // Does nothing unless ttc is the active turn taker, so an end-turn request for any
            // other player is silently ignored.
            if (ttc.TurnTaker.IsActiveTurnTaker)
            {
                ImmediatelyEndTurnAction action = null;
                // This source pattern repeats in the methods below. The given cardSource is
                // recorded as the cause of the action, and when none is given the GameController
                // itself is the source.
                if (cardSource != null)
                {
                    action = new ImmediatelyEndTurnAction(cardSource);
                }
                else
                {
                    action = new ImmediatelyEndTurnAction(this);
                }
                var doActionE = DoAction(action);
                // Same driving pattern as everywhere in this file: Unity runs the coroutine,
                // otherwise it is exhausted synchronously and then one null is yielded.
                if(UseUnityCoroutines)
                    yield return this.StartCoroutine.Invoke(doActionE);
                else
                {
                    this.ExhaustCoroutine(doActionE);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Make damage dealt to the target immune this turn.
        /// </summary>
        /// <param name="action">DealDamageAction</param>
        /// <param name="cardSource">CardSource</param>
        public IEnumerator ImmuneToDamage(DealDamageAction action, CardSource cardSource)
        {
            // Immunity is applied only when the damage action can still deal damage. In every case
            // the method ends with a final null yield, so it always produces at least one step.
            if (action.CanDealDamage)
            {
                ImmuneToDamageAction immune = null;
                if (cardSource != null)
                {
                    immune = new ImmuneToDamageAction(cardSource, action);
                }
                else
                {
                    immune = new ImmuneToDamageAction(this, action);
                }
                var immuneE = DoAction(immune);
                if(UseUnityCoroutines)
                    yield return StartCoroutine.Invoke(immuneE);
                else
                {
                    ExhaustCoroutine(immuneE);
                    yield return null;
                }
            }
            yield return null;
        }

        /// <summary>
        /// Increases the damage of a DealDamageAction.
        /// </summary>
        /// <param name="dealDamage">DealDamageAction</param>
        /// <param name="amountToIncrease">The amount to increase damage by.</param>
        /// <param name="isNemesisEffect">If true Matches against the optional source.</param>
        /// <param name="cardSource">CardSource</param>
        /// <returns>IEnumerator</returns>
        public IEnumerator IncreaseDamage(DealDamageAction dealDamage, int amountToIncrease, bool isNemesisEffect = false, CardSource cardSource = null)
        {
            // Builds an IncreaseDamageAction with the fixed amount and the isNemesisEffect flag.
            // DoAction performs it against the given DealDamageAction.
            IncreaseDamageAction increaseDamage = null;
            if (cardSource != null)
            {
                increaseDamage = new IncreaseDamageAction(cardSource, dealDamage, amountToIncrease, isNemesisEffect);
            }
            else
            {
                increaseDamage = new IncreaseDamageAction(this, dealDamage, amountToIncrease, isNemesisEffect);
            }
            var increaseDamageEnumerator = DoAction(increaseDamage);
            if(UseUnityCoroutines)
                yield return StartCoroutine.Invoke(increaseDamageEnumerator);
            else
            {
                ExhaustCoroutine(increaseDamageEnumerator);
                yield return null;
            }
        }
        /// <summary>
        /// Overload where the increase depends on the damage action itself.
        /// </summary>
        public IEnumerator IncreaseDamage(DealDamageAction dealDamage, Func<DealDamageAction, int> dynamicAmountToIncrease, CardSource cardSource = null)
        {
            // The function is evaluated once, when this iterator first runs, not when the method
            // is called. Its result is then passed on as a fixed amount. Example: if the function
            // returns the target's current HP loss, the value seen at that moment is the one used.
            IEnumerator e = IncreaseDamage(dealDamage, dynamicAmountToIncrease(dealDamage), false, cardSource);
            if(UseUnityCoroutines)
                yield return this.StartCoroutine.Invoke(e);
            else
            {
                this.ExhaustCoroutine(e);
                yield return null;
            }
        }

        /// <summary>
        /// Increases the amount of HP gained.
        /// </summary>
        /// <param name="gainHP">GainHPAction</param>
        /// <param name="amountToIncrease">The increase amount.</param>
        /// <param name="cardSource">Card</param>
        /// <returns>IEnumerator</returns>
        public IEnumerator IncreaseHPGain(GainHPAction gainHP, int amountToIncrease, CardSource cardSource = null)
        {
            // Same pattern as IncreaseDamage, applied to an HP gain action.
            IncreaseHPGainAction increaseHPGain = null;
            if (cardSource != null)
            {
                increaseHPGain = new IncreaseHPGainAction(cardSource, gainHP, amountToIncrease);
            }
            else
            {
                increaseHPGain = new IncreaseHPGainAction(this, gainHP, amountToIncrease);
            }
            var e = DoAction(increaseHPGain);
            if(UseUnityCoroutines)
                yield return StartCoroutine.Invoke(e);
            else
            {
                ExhaustCoroutine(e);
                yield return null;
            }
        }

        /// <summary>
        /// Reduces the amount of HP gained.
        /// </summary>
        /// <param name="gainHP">GainHPAction</param>
        /// <param name="amountToReduce">The amount to reduce by.</param>
        /// <param name="cardSource">Card</param>
        /// <returns>IEnumerator</returns>
        public IEnumerator ReduceHPGain(GainHPAction gainHP, int amountToReduce, CardSource cardSource = null)
        {
            // The mirror of IncreaseHPGain for reducing HP gain.
            ReduceHPGainAction reduceHPGain = null;
            if (cardSource != null)
            {
                reduceHPGain = new ReduceHPGainAction(cardSource, gainHP, amountToReduce);
            }
            else
            {
                reduceHPGain = new ReduceHPGainAction(this, gainHP, amountToReduce);
            }
            var e = DoAction(reduceHPGain);
            if(UseUnityCoroutines)
                yield return StartCoroutine.Invoke(e);
            else
            {
                ExhaustCoroutine(e);
                yield return null;
            }
        }

        /// <summary>
        /// Increases the phase action count.
        /// </summary>
        /// <param name="phase">TurnPhase</param>
        /// <param name="amount">The amount of actions to add.</param>
        /// <param name="cardSource">Card</param>
        /// <returns>IEnumerator</returns>
        public IEnumerator IncreasePhaseActionCount(TurnPhase phase, int amount, CardSource cardSource)
        {
            // Adds amount extra actions to the given phase through an action, so the change goes
            // through DoAction like every other change in this file.
            IncreasePhaseActionCountAction action = null;
            if (cardSource != null)
            {
                action = new IncreasePhaseActionCountAction(cardSource, phase, amount);
            }
            else
            {
                action = new IncreasePhaseActionCountAction(this, phase, amount);
            }
            var doActionE = DoAction(action);
            if(UseUnityCoroutines)
                yield return StartCoroutine.Invoke(doActionE);
            else
            {
                ExhaustCoroutine(doActionE);
                yield return null;
            }
        }

        public IEnumerator IncreasePowerNumberOfUses(Power power, int amount, CardSource cardSource)
        {
            // Raises how many times the given power may be used, again through an action run by
            // DoAction.
            IncreasePowerNumberOfUsesAction action = null;
            if (cardSource != null)
            {
                action = new IncreasePowerNumberOfUsesAction(cardSource, power, amount);
            }
            else
            {
                action = new IncreasePowerNumberOfUsesAction(this, power, amount);
            }
            var doActionE = DoAction(action);
            if(UseUnityCoroutines)
                yield return StartCoroutine.Invoke(doActionE);
            else
            {
                ExhaustCoroutine(doActionE);
                yield return null;
            }
        }

        public bool IsCardInPlayAndNotUnderCard(string identifier)
        {
            // Any card with a matching identifier counts, whoever owns it. The result is true as
            // soon as one such card is in play and not under another card.
            bool flag = (FindCardsWhere(card => card.Identifier == identifier 
                                            && card.IsInPlayAndNotUnderCard, true).Count() > 0);
            return flag;
        }

        /// <summary>
        /// Is this card controller inhibited?
        /// </summary>
        /// <param name="cardController">The CardController to check.</param>
        /// <param name="action">The GameAction to check against any exceptions.</param>
        /// <returns>True if the card controller is inhibited.</returns>
        public bool IsInhibited(CardController cardController, GameAction action = null)
        {
            // The flag starts true only when AllowInhibitors is false and the controller is in the
            // inhibitor set. In every other case the method returns false.
            bool flag = !AllowInhibitors;
            flag &= _inhibitors.Contains(cardController);

            // Each registered exception is tested against the action. Any exception that returns
            // true clears the flag, so one match is enough to lift the inhibition for that action.
            // A null action is passed to the exceptions as is.
            if (_inhibitorExceptions.ContainsKey(cardController))
            {
                foreach (var inhibitorException in _inhibitorExceptions[cardController])
                {
                    flag &= !inhibitorException(action);
                }
            }
            
            return flag;
        }

        /// <summary>
        /// Make damage dealt by the DealDamageAction irreducible.
        /// </summary>
        /// <param name="action">DealDamageAction</param>
        /// <param name="cardSource">CardSource</param>
        /// <returns>IEnumerator</returns>
        public IEnumerator MakeDamageIrreducible(DealDamageAction action, CardSource cardSource)
        {
            // Same pattern as IncreaseDamage: DoAction runs the irreducible change against the
            // given damage action.
            MakeDamageIrreducibleAction irreducible = null;
            if (cardSource != null)
            {
                irreducible = new MakeDamageIrreducibleAction(cardSource, action);
            }
            else
            {
                irreducible = new MakeDamageIrreducibleAction(this, action);
            }
            var e = DoAction(irreducible);
            if(UseUnityCoroutines)
                yield return StartCoroutine.Invoke(e);
            else
            {
                ExhaustCoroutine(e);
                yield return null;
            }
        }

        public IEnumerator MakeDecisionAction(IDecision decision)
        {
            // Shortcut for damage-type choices. When the trigger manager already holds a most
            // recently selected damage type, that type is copied into the decision. The method
            // then ends without creating or running any action, so no player prompt appears.
            if (decision is SelectDamageTypeDecision)
                if (this._triggerManager.MostRecentlySelectedDamageType.HasValue)
                {
                    (decision as SelectDamageTypeDecision).SelectedDamageType = this._triggerManager.MostRecentlySelectedDamageType;
                    yield break;
                }

            MakeDecisionAction decisionAction = null;
            if (decision.CardSource != null)
            {
                decisionAction = new MakeDecisionAction(decision.CardSource, decision);

            }
            else
            {
                decisionAction = new MakeDecisionAction(this, decision);
            }
            
            // In preview mode the decision is not run. The action is added to the preview only
            // while the preview result is still knowable. After that the result is always marked
            // unknowable, so a later decision in the same preview is not added.
            if (PreviewMode)
            {
                if (this._triggerManager.CurrentDamagePreviewResult.IsResultKnowable)
                {
                    this._triggerManager.CurrentDamagePreviewResult.AddAction(decisionAction);
                }
                this._triggerManager.CurrentDamagePreviewResult.IsResultKnowable = false;
            }
            else
            {
                // The old ForceFastCoroutines value is saved so it can be restored after the
                // decision. The error log records when it was on, and the decision still runs with
                // it turned off.
                bool wasForcing = ForceFastCoroutines;

                if (wasForcing)
                {
                    Log.Error("Was forcing fast coroutines when MakeDecisionAction was called!\nDecision: " + decision + "\nPretend?: " + PretendMode + " Preview?: " + PreviewMode);
                }
                Log.Debug(LogName.FastCoroutines, "Making sure ForceFastCoroutines is off for a decision.");
                // ForceFastCoroutines is turned off so the decision runs at normal speed while a
                // player or listener answers it.
                ForceFastCoroutines = false;

                var makeDecisionE = DoAction(decisionAction);
                if(UseUnityCoroutines)
                    yield return StartCoroutine.Invoke(makeDecisionE);
                else
                {
                    ExhaustCoroutine(makeDecisionE);
                    yield return null;
                }

                Log.Debug(LogName.FastCoroutines, "Setting ForceFastCoroutines back to " + wasForcing + " after the decision.");
                // Restores the saved value. The restore only happens once the decision coroutine
                // finishes, because it follows the yields.
                ForceFastCoroutines = wasForcing;
            }
        }

        public IEnumerator MakeDecisionEvent(IDecision decision)
        {
            // When no handler is registered, the method produces no steps at all and the decision
            // is left as it was.
            if (OnMakeDecisionsInvoker != null)
            {
                var e = OnMakeDecisionsInvoker(decision);
                if(UseUnityCoroutines)
                    yield return StartCoroutine.Invoke(e);
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Moves a card from one deck or pile to another.
        /// </summary>
        /// <param name="taker">IControllTurnTaker</param>
        /// <param name="cardToMove">Card</param>
        /// <param name="destination">Location</param>
        /// <param name="toBottom">bool</param>
        /// <param name="isPutIntoPlay">bool</param>
        /// <param name="playCardIfMovingToPlayArea">bool</param>
        /// <param name="responsibleTurnTaker">TurnTaker</param>
        /// <returns>IEnumerator</returns>
        public IEnumerator MoveCard(TurnTakerController taker, Card cardToMove, Location destination,
            bool toBottom = false,
            bool isPutIntoPlay = false, bool playCardIfMovingToPlayArea = true,
            int? offset = null, bool showMessage = false, IEnumerable<IDecision> decisionSources = null,
            TurnTaker responsibleTurnTaker = null, List<MoveCardAction> storedResults = null, CardSource cardSource = null)
        {
            // Checked before anything else. When some controller makes the card indestructible and
            // the move would take it out of play, no move happens at all. The message is sent
            // instead and MoveCard ends.
            var indestructible = DoesAnyCardControllerMakeAnotherCardIndestructible(cardToMove);

            if (indestructible != null && IsLeavingPlay(cardToMove, destination))
            {
                // Message text depends on the source. One text is used when the card protects
                // itself, another names the card that protects it.
                var message = indestructible.Card == cardToMove ?
                    cardToMove.Title + " is indestructible and cannot be removed from play." :
                    indestructible.Card.Title + " made " + cardToMove.Title + " indestructible, so it cannot be removed from play.";

                var e = SendMessageAction(message, priority: Priority.Medium, showCardSource: false, cardSource: new CardSource(indestructible));
                if (UseUnityCoroutines)
                    yield return StartCoroutine.Invoke(e);
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
            else
            {
                IEnumerator moveCardEnumerator = null;
                {
                    MoveCardAction action = null;
                    // When no responsible turn taker is given, one is chosen here. It is the
                    // common owner when the card stays with the same turn taker, else the card
                    // source's turn taker, else the taker argument. Example: a card moving from
                    // hero A's deck to A's trash gives A. A move into another player's area with
                    // no cardSource gives taker. When all three fall through, it stays null.
                    if (responsibleTurnTaker == null)
                    {
                        if (destination.OwnerTurnTaker == cardToMove.Location.OwnerTurnTaker)
                        {
                            responsibleTurnTaker = destination.OwnerTurnTaker;
                        }
                        else if (cardSource != null)
                        {
                            responsibleTurnTaker = cardSource.TurnTakerController.TurnTaker;
                        }
                        else if (taker != null)
                        {
                            responsibleTurnTaker = taker.TurnTaker;
                        }
                    }
                    if (cardSource != null)
                    {
                        action = new MoveCardAction(cardSource, cardToMove, destination, toBottom, offset, decisionSources, responsibleTurnTaker);
                    }
                    else
                    {
                        action = new MoveCardAction(this, cardToMove, destination, toBottom, offset, decisionSources, responsibleTurnTaker);
                    }
                    // The action is added to storedResults before it runs, so callers get it even
                    // when the move goes through PlayCard instead.
                    if (storedResults != null)
                    {
                        storedResults.Add(action);
                    }
                    // Moving into a play area normally becomes a full play of the card, done by
                    // its owner's controller, so play rules and triggers apply. A card already in
                    // play just moves. In that case the stored action is never run, and its
                    // IsSuccessful below reflects only the action itself.
                    if (destination.Name == LocationName.PlayArea && playCardIfMovingToPlayArea && !cardToMove.IsInPlayAndNotUnderCard)
                    {
                        moveCardEnumerator = PlayCard(FindTurnTakerController(cardToMove.Owner), cardToMove, isPutIntoPlay, cardSource: cardSource);
                    }
                    else
                    {
                        moveCardEnumerator = DoAction(action);
                    }
                    if (UseUnityCoroutines)
                        yield return StartCoroutine.Invoke(moveCardEnumerator);
                    else
                    {
                        ExhaustCoroutine(moveCardEnumerator);
                        yield return null;
                    }
                    // The move message is sent only when showMessage is true and the action
                    // reports success. It includes the moved card as an associated card.
                    if (action.IsSuccessful && showMessage)
                    {
                        var moveString = action.GetFriendlyMoveString();
                        var e = SendMessageAction(moveString, priority: Priority.Medium, showCardSource: false, cardSource: cardSource, associatedCards: new Card[] { action.CardToMove });
                        if (UseUnityCoroutines)
                            yield return StartCoroutine.Invoke(e);
                        else
                        {
                            ExhaustCoroutine(e);
                            yield return null;
                        }
                    }
                }
            }
        }

        public IEnumerator MoveCards(TurnTakerController taker, IEnumerable<Card> cardsToMove, Location destination,
            bool toBottom = false, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true,
            CardSource cardSource = null, TurnTaker responsibleTurnTaker = null)
        {
            // ToList takes a snapshot before moving. Each move can change the source collection,
            // for example fromLocation.Cards in the overload below, and a snapshot keeps that from
            // upsetting the loop. Cards are moved one at a time, each waiting for the previous
            // move to finish.
            foreach (var card in cardsToMove.ToList())
            {
                var moveCard = MoveCard(taker, card, destination, toBottom,
                    isPutIntoPlay: isPutIntoPlay, playCardIfMovingToPlayArea: playIfMovingToPlayArea,
                    responsibleTurnTaker: responsibleTurnTaker, cardSource: cardSource);
                if (UseUnityCoroutines)
                    yield return StartCoroutine.Invoke(moveCard);
                else
                {
                    ExhaustCoroutine(moveCard);
                    yield return null;
                }
            }
        }

        public IEnumerator MoveCards(HeroTurnTakerController hero, LinqCardCriteria cardCriteria, Func<Card, Location> locationBasedOnCard,
            bool toBottom = false,
            SelectionType selectionType = SelectionType.MoveCard, int? numberOfCards = null, bool optional = false,
            int? requiredDecisions = null, bool allowAutoDecide = true,
            bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true,
            List<SelectCardDecision> storedResults = null, Func<int> dynamicNumberOfCards = null,
            bool autoDecide = false, bool showMessageIfNoMatches = true,
            CardSource cardSource = null)
        {
            // Starts with every card matching the criteria. When none match, the method only
            // reports that, if the criteria have a description.
            var cards = FindCardsWhere(cardCriteria, true);
            if (cards.Count() > 0)
            {
                IEnumerator e = null;
                // When more than one card matches and every one of them is indestructible and
                // would leave play, no selection is offered and one summary message is sent. With
                // exactly one card, selection still happens, and MoveCard itself reports the
                // indestructible card.
                if (cards.Count() > 1 && FindCardsWhere(cardCriteria, true).All(c => DoesAnyCardControllerMakeAnotherCardIndestructible(c) != null && IsLeavingPlay(c, locationBasedOnCard(c))))
                {
                    // The summary names only the protector of the first matching card, even if
                    // different cards protect the others.
                    var indestructible = DoesAnyCardControllerMakeAnotherCardIndestructible(cards.First());
                    e = SendMessageAction(indestructible.Card.Title + " made all " + cardCriteria.GetDescription(true) + " indestructible, so they cannot be removed from play.", priority: Priority.High, cardSource: cardSource);
                }
                else
                {
                    var selectCards = new SelectCardsDecision(this, hero, cardCriteria.Criteria, selectionType, numberOfCards: numberOfCards, optional: optional,
                        requiredDecisions: requiredDecisions, allowAutoDecide: allowAutoDecide, dynamicNumberOfCards: dynamicNumberOfCards,
                        cardSource: cardSource);
                    // With autoDecide, the decision is resolved before SelectCardsAndDoAction, so
                    // the hero is not asked.
                    if (autoDecide)
                    {
                        selectCards.AutoDecide();
                    }
                    // Each chosen card goes to the location that locationBasedOnCard gives for it,
                    // so one selection can send cards to different places. The moves pass no
                    // responsibleTurnTaker, so MoveCard picks one.
                    e = SelectCardsAndDoAction(selectCards, (SelectCardDecision d) => MoveCard(hero, d.SelectedCard, locationBasedOnCard(d.SelectedCard),
                        toBottom: toBottom, isPutIntoPlay: isPutIntoPlay, playCardIfMovingToPlayArea: playIfMovingToPlayArea, cardSource: cardSource), storedResults,
                        cardSource: cardSource);
                }
                if (UseUnityCoroutines)
                    yield return StartCoroutine.Invoke(e);
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
            else
            {
                // When the criteria have no description (null), nothing is sent even if
                // showMessageIfNoMatches is true.
                if (cardCriteria.GetDescription(true) != null && showMessageIfNoMatches)
                {
                    var e = SendMessageAction("There are no " + cardCriteria.GetDescription(true) + " to move.", priority: Priority.High, cardSource: cardSource);
                    if(UseUnityCoroutines)
                        yield return StartCoroutine.Invoke(e);
                    else
                    {
                        ExhaustCoroutine(e);
                        yield return null;
                    }
                }
            }
        }

        public IEnumerator MoveCards(TurnTakerController taker, Location fromLocation, Location toLocation,
            bool toBottom = false, bool isPutIntoPlay = false, bool playIfMovingToPlayArea = true,
            CardSource cardSource = null)
        {
            // Moves every card currently in fromLocation. The snapshot taken in the overload above
            // stops the loop from skipping cards as the location empties.
            var moveCard = MoveCards(taker, fromLocation.Cards, toLocation, toBottom: toBottom, isPutIntoPlay: isPutIntoPlay, playIfMovingToPlayArea: playIfMovingToPlayArea, cardSource: cardSource, responsibleTurnTaker: null);
            if (UseUnityCoroutines)
                yield return StartCoroutine.Invoke(moveCard);
            else
            {
                ExhaustCoroutine(moveCard);
                yield return null;
            }
        }

        public IEnumerator SelectAndReturnCardsToPlayersHands(HeroTurnTakerController hero, int numberOfCards,
            Func<Card, bool> cardCriteria,
            bool optional,
            int? requiredDecisions,
            List<SelectCardDecision> storedResults,
            string cardTypeDescription,
            Func<int> dynamicNumberOfCards = null,
            CardSource cardSource = null)
        {
            // Only cards that are in play and match the caller's criteria can be returned. The
            // same combined filter is used both to count choices and for the decision itself.
            Func<Card, bool> fullCriteria = (Card c) => c.IsInPlay && cardCriteria(c);
            {
                List<Card> viableCards = FindCardsWhere(fullCriteria, true).ToList();
                if (viableCards.Count() > 0)
                {
                    // The decision may choose by itself only when the return is required and all
                    // viable cards fit. Example: 2 viable cards with numberOfCards 3 and optional
                    // false gives auto-decide. 4 viable cards, or optional true, means the player
                    // chooses.
                    bool allowAutoDecide = false;
                    if (!optional && viableCards.Count() <= numberOfCards)
                    {
                        allowAutoDecide = true;
                    }
                    {
                        SelectCardsDecision selectCards = new SelectCardsDecision(this, hero, fullCriteria, 
                            SelectionType.ReturnToHand, numberOfCards: (int?)numberOfCards, optional : optional,
                            requiredDecisions: requiredDecisions, allowAutoDecide: allowAutoDecide,
                            dynamicNumberOfCards: dynamicNumberOfCards, cardSource : cardSource);
                        // Each selected card goes to its owner's hand through ToHero, so this path
                        // expects hero-owned cards.
                        var e = SelectCardsAndDoAction(selectCards, (SelectCardDecision d) =>
                            MoveCard(hero, d.SelectedCard, d.SelectedCard.Owner.ToHero().Hand, cardSource: cardSource),
                            storedResults,
                            cardSource: cardSource);
                        if (UseUnityCoroutines)
                            yield return StartCoroutine.Invoke(e);
                        else
                        {
                            ExhaustCoroutine(e);
                            yield return null;
                        }
                        // The extra message uses viableCards, which was counted before the move.
                        // It names the only card that was eligible when requiredDecisions is
                        // absent or positive. This path reads cardSource.Card, so it expects a
                        // cardSource.
                        if (viableCards.Count() == 1)
                        {
                            if (requiredDecisions.HasValue && requiredDecisions.Value > 0 || !requiredDecisions.HasValue)
                            {
                                var cardToReturn = viableCards.First();
                                e = this.SendMessageAction(cardSource.Card.Title + " forced " + cardToReturn.Owner.Name + " to return " + cardToReturn.Title + " to their hand.", priority: Priority.Medium, cardSource: cardSource, showCardSource: true, associatedCards: new Card[] { cardToReturn });
                                if (UseUnityCoroutines)
                                    yield return StartCoroutine.Invoke(e);
                                else
                                {
                                    ExhaustCoroutine(e);
                                    yield return null;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Falls back to a generic description when none is given, so the no-cards
                    // message always has text.
                    if (cardTypeDescription == null)
                    {
                        cardTypeDescription = "cards meeting criteria";
                    }
                    var e = SendMessageAction("There are no " + cardTypeDescription + " in play to return to hand.", priority: Priority.High, cardSource: cardSource);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine.Invoke(e);
                    else
                    {
                        ExhaustCoroutine(e);
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// Tell every listener that the changes of the GameAction have been applied.
        /// </summary>
        /// <param name="action">GameAction</param>
        public IEnumerator NotifyDidApplyActionChanges(GameAction action)
        {
            if (OnDidApplyActionChangesInvoker != null)
            {
                // Walks the invocation list rather than calling the multicast delegate once. A
                // single call would only return the last listener's enumerator, while this way
                // each listener's coroutine is run to completion in registration order.
                foreach (GameControllerActionEvent actionEvent in this.OnDidApplyActionChangesInvoker.GetInvocationList())
                {
                    Log.Debug(LogName.Profiling, "GameController: Calling a listener for NotifyDidApplyActionChanges");
                    var e = actionEvent(action);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine.Invoke(e);
                    else
                    {
                        ExhaustCoroutine(e);
                        yield return null;
                    }
                }
            }
        }

        public IEnumerator NotifyDidPerformAction(GameAction action)
        {
            if (OnDidPerformActionInvoker != null)
            {
                // Same per-listener loop as above, for the did-perform-action event.
                foreach (GameControllerActionEvent actionEvent in this.OnDidPerformActionInvoker.GetInvocationList())
                {
                    Log.Debug(LogName.Profiling, "GameController: Calling a listener for NotifyDidPerformAction");
                    var e = actionEvent(action);
                    if (UseUnityCoroutines)
                        yield return StartCoroutine.Invoke(e);
                    else
                    {
                        ExhaustCoroutine(e);
                        yield return null;
                    }
                }
            }
            {
                // Promo unlock checks and then achievement checks run after the listeners, and
                // they run even when no listener is registered. Their order is fixed: promo first,
                // achievements second.
                var e = CheckForPromoCardUnlock(action);
                if (UseUnityCoroutines)
                    yield return StartCoroutine.Invoke(e);
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
                e = CheckForAchievements(action);
                if (UseUnityCoroutines)
                    yield return StartCoroutine.Invoke(e);
                else
                {
                    ExhaustCoroutine(e);
                    yield return null;
                }
            }
        }
        #endregion
    }
}

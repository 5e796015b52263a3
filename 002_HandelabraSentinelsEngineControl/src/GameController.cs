using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller.Achievements;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public partial class GameController
    {
        #region MiscBooleanNames
        public static string HasPromoCardBeenUnlockedString { get { return "HasBeenUnlocked"; } }
        public static string HasVillainBeenDefeatedString { get { return "HasBeenDefeated"; } }
        public static string WasLastHeroStanding { get { return "WasLastHeroStanding"; } }

        #endregion MiscBooleanNames

        #region Public Properties

        public bool AllowInhibitors;
        public GameControllerCoroutineRunner StartCoroutine;
        public TriggerManager _triggerManager;
        public PlayerMode PlayerMode;

        #endregion Public Properties

        #region Constructors

        public GameController(Game game)
        {
            Game = game;
            _triggerManager = new TriggerManager(this);

            // Only the AddsPowers list is created here. Other CardControllerListType keys must be
            // added before they are looked up.
            _cardControllerLists = new Dictionary<CardControllerListType, List<CardController>>();
            _cardControllerLists.Add(CardControllerListType.AddsPowers, new List<CardController>());

            foreach (TurnTaker turnTaker in game.TurnTakers)
            {
                TurnTakerController turnTakerController = TurnTakerControllerFactory.CreateInstance(turnTaker, this);
                _turnTakerControllers.Add(turnTakerController);
            }

            PlayerPolicies = new PlayerPolicies();

            // Triggers are activated before status effects. Both need the turn taker controllers
            // built in the loop above, because triggers are added per turn taker controller.
            ActivateAllTriggers();
            ActivateAllStatusEffects();

            _promoCardManager = new PromoCardManager(this);
            _achievementManager = new AchievementManager(this);

            // Game has been set up! Ready to go.
        }

        #endregion Constructors

        #region Private Fields

        private List<DamagePreviewResult> _damagePreviewResults;

        private GameControllerActionEvent OnDidApplyActionChangesInvoker;
        private GameControllerActionEvent OnDidPerformActionInvoker;
        private GameControllerDecisionEvent OnMakeDecisionsInvoker;
        private GameControllerMessageEvent OnSendMessageInvoker;
        private GameControllerActionEvent OnWillApplyActionChangesInvoker;
        private GameControllerActionEvent OnWillPerformActionInvoker;
        private GetBooleanFromView OnGetBooleanFromViewInvoker;
        private SetBooleanInView OnSetBooleanInViewInvoker;

        /// <summary>
        /// All of the cards that make all things they do inhibited.
        /// </summary>
        private List<CardController> _inhibitors = new List<CardController>();

        /// <summary>
        /// If a card is inhibited and there are any actions permitted for it, they're
        /// stored here as a dictionary.
        /// </summary>
        private Dictionary<CardController, List<Func<GameAction, bool>>> _inhibitorExceptions = new Dictionary<CardController, List<Func<GameAction, bool>>>();

        private PromoCardManager _promoCardManager;
        private AchievementManager _achievementManager;

        /// <summary>
        /// Used to keep track of lists of card controllers.
        /// </summary>
        private Dictionary<CardControllerListType, List<CardController>> _cardControllerLists;

        private List<StatusEffectController> _statusEffectControllers = new List<StatusEffectController>();
        private List<TurnTakerController> _turnTakerControllers = new List<TurnTakerController>();
        #endregion Private Fields

        #region Public Events

        public event GameControllerActionEvent OnDidApplyActionChanges
        {
            add { OnDidApplyActionChangesInvoker += value; }
            remove { OnDidApplyActionChangesInvoker -= value; }
        }

        public event GameControllerActionEvent OnDidPerformAction
        {
            add { OnDidPerformActionInvoker += value; }
            remove { OnDidPerformActionInvoker -= value; }
        }

        public event GameControllerDecisionEvent OnMakeDecisions
        {
            add { OnMakeDecisionsInvoker += value; }
            remove { OnMakeDecisionsInvoker -= value; }
        }

        public event GameControllerMessageEvent OnSendMessage
        {
            add { OnSendMessageInvoker += value; }
            remove { OnSendMessageInvoker -= value; }
        }

        public event GameControllerActionEvent OnWillApplyActionChanges
        {
            add { OnWillApplyActionChangesInvoker += value; }
            remove { OnWillApplyActionChangesInvoker -= value; }
        }

        public event GameControllerActionEvent OnWillPerformAction
        {
            add { OnWillPerformActionInvoker += value; }
            remove { OnWillPerformActionInvoker -= value; }
        }

        public event GetBooleanFromView OnGetBooleanFromView
        {
            add { OnGetBooleanFromViewInvoker += value; }
            remove { OnGetBooleanFromViewInvoker -= value; }
        }

        public event SetBooleanInView OnSetBooleanInView
        {
            add { OnSetBooleanInViewInvoker += value; }
            remove { OnSetBooleanInViewInvoker -= value; }
        }

        #endregion Public Events

        #region Public Properties

        /// <summary>
        /// Gets the active turn phase from the game model.
        /// </summary>
        public TurnPhase ActiveTurnPhase { get { return Game.ActiveTurnPhase; } }

        /// <summary>
        /// Gets the active turn taker from the game model.
        /// </summary>
        public TurnTaker ActiveTurnTaker { get { return Game == null ? null : Game.ActiveTurnTaker ; } }

        public TurnTakerController ActiveTurnTakerController
        {
            get
            {
                // This returns null whenever there is no active phase, even if Game has an active
                // turn taker.
                if (Game.ActiveTurnPhase != null)
                {
                    return TurnTakerControllers.FirstOrDefault(c => c.TurnTaker == Game.ActiveTurnTaker);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets all of the hero turn takers
        /// </summary>
        public IEnumerable<HeroTurnTakerController> AllHeroControllers
        {
            // The cast assumes every turn taker with IsHero set has a HeroTurnTakerController. Any
            // other controller type would throw during enumeration.
            get { return TurnTakerControllers.Where(turnTakerController => turnTakerController.TurnTaker.IsHero).Select(turnTakerController => (HeroTurnTakerController)turnTakerController); }
        }

        /// <summary>
        /// Gets all of the hero turn takers
        /// </summary>
        public IEnumerable<HeroTurnTaker> AllHeroes
        {
            get { return AllHeroControllers.Select(heroC => heroC.HeroTurnTaker); }
        }

        /// <summary>
        /// Gets all of the turn takers in the game.
        /// </summary>
        public IEnumerable<TurnTaker> AllTurnTakers
        {
            get { return TurnTakerControllers.Select(ttc => ttc.TurnTaker); }
        }

        /// <summary>
        /// Should the engine force all the coroutines to complete, even if they're set to animate over time
        /// </summary>
        public bool ForceFastCoroutines { get; set; }

        /// <summary>
        /// Gets the game model.
        /// </summary>
        public Game Game { get; private set; }

        /// <summary>
        /// Gets or sets whether the game is over.
        /// </summary>
        public bool IsGameOver { get; set; }

        public PlayerPolicies PlayerPolicies { get; set; }

        public bool PretendMode { get; set; }

        /// <summary>
        /// Gets or sets whether the game is running in preview mode.
        /// </summary>
        public bool PreviewMode { get; set; }

        public bool RealMode
        {
            get
            {
                // Real mode means neither pretend nor preview. Both flags have to be clear before
                // effects are treated as actual game changes.
                return !PretendMode && !PreviewMode;
            }
        }

        public IEnumerable<StatusEffectController> StatusEffectControllers { get { return _statusEffectControllers; } }
        public IEnumerable<TurnTakerController> TurnTakerControllers { get { return _turnTakerControllers; } }

        public bool UseUnityCoroutines
        {
            get { return !ForceFastCoroutines; }
        }

        public bool AddActionsToPreview { get; set; }

        /// <summary>
        /// If true, the game has started.
        /// </summary>
        public bool HasGameStarted { get; private set; }
        #endregion Public Properties

        #region Public Methods


        /// <summary>
        /// Generates triggers for all status effects currently in the game.
        /// </summary>
        public void ActivateAllStatusEffects()
        {
            foreach (StatusEffect se in Game.StatusEffects)
            {
                GenerateStatusEffectTrigger(se, new CardSource(FindCardController(se.CardSource)));
            }
        }

        /// <summary>
        /// Add all of the triggers to the trigger stack.
        /// Doesn't need to be a coroutine, because creating a trigger has no child actions.
        /// </summary>
        public void ActivateAllTriggers()
        {
            IEnumerable<CardController> cardsInPlay = FindCardControllersWhere(card => card.IsInPlayAndNotUnderCard, false);

            foreach (var card in cardsInPlay)
            {
                // A flipped card whose controller has no flipped side gets no triggers, so it
                // stays inert until it is turned face up.
                if (card.HasFlippedSide || !card.Card.IsFlipped)
                {
                    card.AddBaseTriggers();
                    card.AddTriggers();
                    card.AddLastTriggers();
                }
            }

            foreach (var taker in TurnTakerControllers)
            {
                taker.AddTriggers();
            }
        }

        /// <summary>
        /// Adds a CardController to a list of inhibitors which have the ability to stop cards from doing things.
        /// </summary>
        /// <param name="cardController"></param>
        public void AddInhibitor(CardController cardController)
        {
            if (!_inhibitors.Contains(cardController))
            {
                _inhibitors.Add(cardController);
            }
        }

        /// <summary>
        /// Adds an inhibitor which expires when the specific action type occurs.
        /// </summary>
        /// <typeparam name="T">The action type which will cause this inhibition to expire.</typeparam>
        /// <param name="cardToInhibit">The CardController to be inhibited.</param>
        /// <param name="criteriaToExpire">Used to determine if the inhibitor should be expired.</param>
        public void AddTemporaryInhibitor<T>(CardController cardToInhibit, Func<T, bool> criteriaToExpire) where T : GameAction
        {
            // AddInhibitor ignores duplicates, so two temporary inhibitors on one card share a
            // single entry, and whichever expires first lifts the inhibition for both.
            AddInhibitor(cardToInhibit);

            // The local is declared before the delegate so the closure captures the variable, not
            // a value; it is assigned on line 316 before the trigger can fire, so RemoveTrigger
            // receives the real trigger and the inhibitor removes itself once, after the first
            // matching action.
            Trigger<T> trigger = null;
            Func<T, IEnumerator> removeInhibitor = delegate (T action)
            {
                RemoveInhibitor(cardToInhibit);
                RemoveTrigger(trigger);
                return DoNothing();
            };

            // Timing is After, so the action that meets criteriaToExpire still runs while the card
            // is inhibited; the inhibition lifts only once that action has finished.
            trigger = new Trigger<T>(this, criteriaToExpire, removeInhibitor, new TriggerType[] { TriggerType.Hidden }, TriggerTiming.After, new CardSource(cardToInhibit.CharacterCardController));
            AddTrigger(trigger);
        }

        /// <summary>
        /// Adding inhibitor exceptions allows you to specifically note what to let through while you're inhibited.
        /// </summary>
        /// <param name="inhibitedCard">The CardController who is inhibited.</param>
        /// <param name="criteriaToAllow">A function which determines if the action should "slip through" during the inhibition.</param>
        public void AddInhibitorException(CardController inhibitedCard, Func<GameAction, bool> criteriaToAllow)
        {
            if (!_inhibitorExceptions.ContainsKey(inhibitedCard))
            {
                _inhibitorExceptions.Add(inhibitedCard, new List<Func<GameAction, bool>>());
            }

            _inhibitorExceptions[inhibitedCard].Add(criteriaToAllow);
        }

        /// <summary>
        /// Adds a status effect to the game controller.
        /// </summary>
        /// <param name="effect"></param>
        /// <param name="showMessage"></param>
        /// <param name="cardSource"></param>
        /// <returns></returns>
        public IEnumerator AddStatusEffect(StatusEffect effect, bool showMessage, CardSource cardSource)
        {
            bool apply = true;

            // An effect meant to end when a card is destroyed, or when a card leaves play, is
            // dropped if that card is already out of play or under another card. Otherwise it
            // would never expire.
            if (effect.CardDestroyedExpiryCriteria != null && effect.CardDestroyedExpiryCriteria.Card != null && !effect.CardDestroyedExpiryCriteria.Card.IsInPlayAndNotUnderCard)
            {
                apply = false;
            }
            if (effect.CardMovedExpiryCriteria != null && effect.CardMovedExpiryCriteria.FromInPlay && effect.CardMovedExpiryCriteria.ToOutOfPlay && !effect.CardMovedExpiryCriteria.Card.IsInPlayAndNotUnderCard)
            {
                apply = false;
            }
            // If a status effect has been created from a place it shouldn't be applied, ignore this command.
            effect.CardSource = cardSource.Card;
            if (apply)
            {
                if (showMessage)
                {
                    Log.Debug(LogName.StatusEffect, "Applying ongoing effect: " + effect);
                    List<Card> associatedCards = null;

                    // Hero sources pass no associated cards; any other source passes itself so the
                    // message can be tied to that card.
                    if (!cardSource.Card.IsHero)
                    {
                        associatedCards = new List<Card>();
                        associatedCards.Add(cardSource.Card);
                    }

                    IEnumerator messageE = DoAction(new StatusEffectMessageAction(cardSource, effect, StatusEffectMessageAction.StatusEffectState.Adding, Priority.Medium, associatedCards));

                    // This pattern appears throughout. With Unity coroutines the child runs over
                    // frames. Otherwise ExhaustCoroutine drains it synchronously, and the single
                    // yield keeps this method a valid iterator step.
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

                StatusEffect existing = FindExistingStatusEffectToCombineWith(effect);
                if (existing != null)
                {
                    existing.CombineWithStatusEffect(effect);
                    RemoveStatusEffectTriggersAndControllers(existing);

                    GenerateStatusEffectTrigger(existing, cardSource);
                }
                else
                {
                    Game.StatusEffects.Add(effect);
                    GenerateStatusEffectTrigger(effect, cardSource);
                }
            }

            yield return null;
        }

        private StatusEffect FindExistingStatusEffectToCombineWith(StatusEffect effect)
        {
            // Only effects created by a card with the same Identifier are candidates. This throws
            // if any stored effect has a null CardSource.
            foreach (var otherEffect in Game.StatusEffects.Where(se => se.CardSource.Identifier == effect.CardSource.Identifier))
            {
                // Combining happens only when the new effect asks for it; the flag on the existing
                // effect is not checked.
                if (effect.IsSameAs(otherEffect) && effect.CombineWithExistingInstance)
                {
                    return otherEffect;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds a Trigger to the trigger stack. Use the function without
        /// generic type arguments to make a trigger that triggers on any action.
        /// </summary>
        /// <param name="trigger">The Trigger to add to the stack.</param>
        public void AddTrigger(ITrigger trigger)
        {
            _triggerManager.AddTrigger(trigger);
        }

        /// <summary>
        /// Adds a Trigger to the trigger stack. Use the function without
        /// generic type arguments to make a trigger that triggers on any action.
        /// </summary>
        /// <typeparam name="T">The type of action this trigger is triggering on.</typeparam>
        /// <param name="trigger">The Trigger to add to the stack.</param>
        public void AddTrigger<T>(Trigger<T> trigger) where T : GameAction
        {
            _triggerManager.AddTrigger<T>(trigger);
        }

        /// <summary>
        /// Used to move a bunch of cards at once somewhere. Used if the cards are moved without specific targets,
        /// e.g. if the trash is shuffled back into the Deck.
        /// </summary>
        /// <param name="taker">The TurnTakerController moving the cards</param>
        /// <param name="cardsToMove">A list of cards to move</param>
        /// <param name="destination">The place we're moving these cards to</param>
        /// <param name="toBottom">Should these be placed at the bottom of the Location?</param>
        /// <param name="cardSource">The CardSource that is initiating this action</param>
        /// <param name="responsibleTurnTaker">The TurnTaker responsible for the move</param>
        /// <returns>A coroutine to move the cards.</returns>
        public IEnumerator BulkMoveCards(TurnTakerController taker, IEnumerable<Card> cardsToMove, Location destination, bool toBottom = false, CardSource cardSource = null, TurnTaker responsibleTurnTaker = null)
        {
            BulkMoveCardsAction moveAction = null;

            // The responsible turn taker is chosen in this order. If the first card's location and
            // the destination share an owner, that owner is used. Otherwise it is the card
            // source's turn taker, and then the taker. With no cards, no card source and no taker
            // it stays null.
            if(responsibleTurnTaker == null)
            {
                // Only the first card's owner is compared, so a mixed set of cards is attributed
                // by its first element.
                if (cardsToMove.Count() > 0 && destination.OwnerTurnTaker == cardsToMove.First().Location.OwnerTurnTaker)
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
                moveAction = new BulkMoveCardsAction(cardSource, cardsToMove, destination, toBottom, responsibleTurnTaker);
            }
            else
            {
                moveAction = new BulkMoveCardsAction(this, cardsToMove, destination, toBottom, responsibleTurnTaker);
            }

            IEnumerator move = DoAction(moveAction);

            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(move);
            }
            else
            {
                ExhaustCoroutine(move);
                yield return null;
            }
        }

        public bool CanCardSourcePerformActions(CardSource cardSource)
        {
            // A null card source is treated as the engine itself and is always allowed to act,
            // even after the game is over.
            if (cardSource != null)
            {

                bool isGameOver = IsGameOver;
                if (isGameOver)
                    Log.Debug("The game is over, so " + cardSource.Card.Title + " cannot do anything else.");

                // A null action is passed, so inhibitor exceptions keyed on a specific action
                // cannot apply here. An inhibited card is blocked outright.
                bool isInhibited = cardSource != null && IsInhibited(cardSource.CardController, null);
                if (isInhibited)
                    Log.Debug(cardSource.Card.Title + "'s remaining actions are cancelled.");

                bool isCardOnWrongSide = IsCardOnWrongSide(cardSource);
                if (isCardOnWrongSide)
                    Log.Debug(cardSource.Card.Title + " has been flipped over, so it can no longer do things from the previous side.");

                return !(isGameOver || isInhibited || isCardOnWrongSide);
            }

            return true;
        }

        private bool IsCardOnWrongSide(CardSource cardSource)
        {
            // The check applies only when the source recorded which side it was on; a null
            // IsFlipped means the side is not tracked. Status-effect sources and sources allowed
            // to act from the other side are exempt.
            return cardSource != null && !cardSource.CanPerformActionsFromOtherSide && !cardSource.IsForStatusEffect && cardSource.IsFlipped.HasValue && cardSource.IsFlipped.Value != cardSource.Card.IsFlipped;
        }

        /// <summary>
        /// Cancels an action performed sometime earlier.
        /// </summary>
        /// <param name="action">The action to be cancelled.</param>
        /// <param name="cardSource">The source responsible for canceling the action</param>
        /// <param name="showOutput">Should this action be verbose?</param>
        /// <returns></returns>
        public IEnumerator CancelAction(GameAction action, CardSource cardSource = null, bool showOutput = true, bool canBeCancelledByCancelAction = true)
        {
            CancelAction cancelAction = null;
            if (cardSource != null)
            {
                cancelAction = new CancelAction(cardSource, action, showOutput, canBeCancelledByCancelAction);
            }
            else
            {
                cancelAction = new CancelAction(this, action, showOutput, canBeCancelledByCancelAction);
            }

            IEnumerator cancelEnumerator = DoAction(cancelAction);

            if (UseUnityCoroutines)
            {
                yield return StartCoroutine(cancelEnumerator);
            }
            else
            {
                ExhaustCoroutine(cancelEnumerator);
                yield return null;
            }
        }

        /// <summary>
        /// If another card is preventing the card from dealing damage, return that card. Else will return null.
        /// </summary>
        /// <param name="card">The card whose damage is being verified.</param>
        /// <returns>The Card preventing the action from happening. Null if no one is stopping it.</returns>
        public Card CanDealDamage(Card card)
        {
            foreach (CardController other in FindCardControllersWhere(c => c.IsInPlayAndNotUnderCard, false))
            {
                // A null result means this card has no opinion. Only an explicit false blocks
                // damage. The first blocking card in play is returned before any status effect is
                // checked.
                bool? retVal = other.CanCardDealDamage(card);
                if (retVal.HasValue && !retVal.Value)
                {
                    return other.Card;
                }
            }

            foreach (StatusEffectController se in StatusEffectControllers)
            {
                // if CanDealDamage returns false then return the effect's card source
                bool? retVal = se.CanDealDamage(card);
                if (retVal.HasValue && !retVal.Value)
                {
                    return se.StatusEffect.CardSource;
                }
            }

            return null;
        }

        /// <summary>
        /// Can the target of the select target decision deal damage?
        /// If not, and you indicate that it's required, then it'll return false and the game should know from this that
        /// you can't proceed as normal. The assumption here is that the decision being passed to us belongs to the player
        /// not in control of any card that might be preventing the damage.
        /// </summary>
        /// <param name="decision"></param>
        /// <returns></returns>
        public bool CanDealDamage(IDecision decision)
        {
            if (decision is SelectTargetsDecision)
            {
                SelectTargetsDecision d = decision as SelectTargetsDecision;
                if (d.DamageSource != null)
                {
                    // A blocked damage source fails the decision unless the decision opts to
                    // select targets anyway.
                    if (CanDealDamage(d.DamageSource) != null && !d.SelectTargetsEvenIfCannotPerformAction)
                    {
                        return false;
                    }
                }
            }
            else if (decision is SelectTargetDecision)
            {
                SelectTargetDecision d = decision as SelectTargetDecision;
                if (d.DamageSource != null)
                {
                    if (CanDealDamage(d.DamageSource) != null && !d.SelectEvenIfCannotPerformAction)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks whether a certain TurnTaker can normally perform a certain action.
        /// </summary>
        /// <typeparam name="T">The action type in question</typeparam>
        /// <param name="ttc">The TurnTaker in question</param>
        /// <returns>True or false</returns>
        public bool CanPerformAction<T>(TurnTakerController ttc) where T : GameAction
        {
            // A flipped hero character card cannot play cards, use powers or draw, whatever other
            // cards allow. This check runs before any card is asked.
            if (ttc.IsHero && ttc.CharacterCard.IsFlipped)
            {
                if (typeof(T) == typeof(PlayCardAction) || typeof(T) == typeof(UsePowerAction) || typeof(T) == typeof(DrawCardAction))
                {
                    return false;
                }
            }

            Card preventor = DoesAnyCardPreventAction<T>(ttc);
            if (preventor != null)
            {
                return false;
            }
            return true;
        }

        public Card DoesAnyCardPreventAction<T>(TurnTakerController ttc) where T : GameAction
        {
            foreach (CardController other in FindCardControllersWhere(card => card.IsInPlayAndNotUnderCard, false))
            {
                bool? retVal = other.CanTurnTakerPerformAction<T>(ttc);
                // As with damage, null means no opinion and only false prevents the action. Cards
                // in play are checked before status effects.
                if (retVal != null && !retVal.Value)
                {
                    return other.Card;
                }
            }

            foreach (StatusEffectController se in StatusEffectControllers)
            {
                // if CanPerformAction returns false then return the effect's card source
                bool? retVal = se.CanPerformAction<T>(ttc);
                if (retVal != null && !retVal.Value)
                {
                    return se.StatusEffect.CardSource;
                }
            }

            return null;
        }

        public Card DoesAnyCardPreventCardFromBeingPlayed(Card card)
        {
            foreach (CardController other in FindCardControllersWhere(c => c.IsInPlayAndNotUnderCard, false))
            {
                // Unlike the other checks, this one uses a plain bool, so any card in play that
                // returns false blocks the play. Status effects are not consulted.
                bool retVal = other.CanOtherCardBePlayed(card);
                if (!retVal)
                {
                    return other.Card;
                }
            }

            return null;
        }

        public CardController DoesAnyCardControllerMakeAnotherCardIndestructible(Card card)
        {
            foreach (CardController other in FindCardControllersWhere(c => c.IsInPlayAndNotUnderCard, false))
            {
                if (other.IsCardIndestructible(card))
                {
                    return other;
                }
            }

            return null;
        }

        public bool IsCardIndestructible(Card card)
        {
            return DoesAnyCardControllerMakeAnotherCardIndestructible(card) != null;
        }

        public bool IsCardBeingDestroyed(Card card)
        {
            // This assumes a controller exists for the card; FindCardController returning null
            // would throw here.
            return FindCardController(card).IsBeingDestroyed;
        }

        /// <summary>
        /// Checks if an action can be performed.
        /// </summary>
        /// <param name="action">The action in question</param>
        /// <returns>True if the action can be performed, false otherwise.</returns>
        public bool CanPerformAction(GameAction action)
        {
            // Checks run in a fixed order: game over, inhibition, wrong side, preview knowability,
            // then the cards in play. The first failure decides, and its log message is the only
            // one written.
            bool isGameOver = IsGameOver;
            if (isGameOver)
            {
                Log.Debug("The game is over, so no more actions can be performed.");
                return false;
            }

            // Unlike CanCardSourcePerformActions, the action itself is passed, so exceptions added
            // with AddInhibitorException can let this specific action through.
            bool isInhibited = (action.CardSource != null && IsInhibited(action.CardSource.CardController, action));
            if (isInhibited)
            {
                Log.Debug(action.CardSource.Card.Title + " has been destroyed, so it cannot do anything else.");
                return false;
            }

            bool isCardOnWrongSide = IsCardOnWrongSide(action.CardSource);
            if (isCardOnWrongSide)
            {
                Log.Debug(action.CardSource.Card.Title + " has been flipped over, so it can no longer do things from the previous side.");
                return false;
            }
            // if this is a preview, and the result is no longer knowable, don't perform actions
            bool previewModeResultNotKnowable = PreviewMode && !_triggerManager.CurrentDamagePreviewResult.IsResultKnowable && !(action is MakeDecisionAction);
            if (previewModeResultNotKnowable)
            {
                Log.Debug("While in preview mode, a decision made the result unknowable.");
                return false;
            }

            // Are there cards preventing this?
            CardController whoIsPreventing = AskAllCardControllersInPlay(cc => cc.AskIfActionCanBePerformed(action), true);
            if (whoIsPreventing != null)
            {
                return false;
            }

            return true;
        }

        public bool CanPerformPhaseAction(TurnPhase phase)
        {
            if (phase.CanPerformAction)
            {
                int? actionCount = phase.GetPhaseActionCount();
                // A phase with a null or zero action count is never valid, whatever else holds.
                // Each later test can only clear valid, never set it.
                bool valid = actionCount != null && actionCount.Value > 0;
                if (phase.IsPlayCard)
                {
                    if (phase.TurnTaker.IsHero)
                    {
                        valid &= GetPlayableCardsInHand(FindTurnTakerController(phase.TurnTaker).ToHero()).Count() > 0;
                    }
                    else
                    {
                        // A villain or environment play phase needs at least one card in deck or
                        // trash combined. For example, an empty deck with three cards in the trash
                        // still counts as valid.
                        valid &= phase.TurnTaker.Deck.Cards.Count() + phase.TurnTaker.Trash.Cards.Count() > 0;
                    }
                    valid &= CanPerformAction<PlayCardAction>(FindTurnTakerController(phase.TurnTaker));
                }
                else if (phase.IsUsePower)
                {
                    // ToHero is called without a hero check, so a use-power phase is assumed to
                    // belong to a hero turn taker.
                    valid &= GetUsablePowersThisTurn(FindTurnTakerController(phase.TurnTaker).ToHero(), true).Count() > 0;
                    valid &= CanPerformAction<UsePowerAction>(FindTurnTakerController(phase.TurnTaker));
                }
                else if (phase.IsDrawCard)
                {
                    valid &= CanPerformAction<DrawCardAction>(FindTurnTakerController(phase.TurnTaker));
                }
                return valid;
            }
            return false;
        }
        #endregion Public Methods

    }
}

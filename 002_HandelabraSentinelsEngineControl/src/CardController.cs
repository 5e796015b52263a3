/*
 * Keeps one card's registered triggers and its before- and after-destroy actions in private lists,
 * next to a set of virtual hooks whose base answers are the permissive or empty defaults. Triggers
 * are recorded both in the card's own list and with the GameController, so adding and removing
 * must go through AddTrigger and RemoveTrigger to keep the two in step. Destroy actions are stored
 * as factories and turned into coroutines only when run, one after another in the order added.
 * Card sources come from GetCardSource, including the one built into each new trigger, and each
 * call consumes the one-shot override and the other-side flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// The rules of one card: what it does when played, its triggers, powers and the questions
    /// other cards ask of it. The base card does nothing; each card's subclass overrides the hooks
    /// it needs and calls the helpers below, most of which hand on to the GameController with this
    /// card as the source.
    /// </summary>
    public partial class CardController
    {
        /// <summary>
        /// Mirror of every trigger this card has registered with the GameController;
        /// RemoveAllTriggers and HasWhenDestroyedTriggers work from this list alone.
        /// </summary>
        private List<ITrigger> _triggers = new List<ITrigger>();
        /// <summary>
        /// Factories rather than coroutines, so each run calls the function and gets a fresh
        /// enumerator instead of reusing a spent one.
        /// </summary>
        private List<Func<IEnumerator>> _beforeDestroyActions = new List<Func<IEnumerator>>();
        private List<Func<IEnumerator>> _afterDestroyedActions = new List<Func<IEnumerator>>();

        /// <summary>
        /// Both arguments are kept as given; most properties below read through TurnTakerController
        /// on every access, so it must not be null.
        /// </summary>
        public CardController(Card card, TurnTakerController turnTakerController)
        {
            Card = card;
            TurnTakerController = turnTakerController;
            SpecialStringMaker = new SpecialStringMaker(this);
            // With this left true, PlayCardAction adds the card's triggers before running Play; a
            // subclass sets it false to add them from Play itself.
            AllowAddingTriggersBeforePlay = true;
            AllowFastCoroutinesDuringPretend = true;
        }

        #region Properties

        public Card Card { get; private set; }

        public TurnTakerController TurnTakerController { get; private set; }

        public GameController GameController
        {
            // Read through the owner each time rather than cached, so it always follows whatever
            // the TurnTakerController currently holds.
            get { return TurnTakerController.GameController; }
        }

        public TurnTaker TurnTaker
        {
            get { return TurnTakerController.TurnTaker; }
        }

        public HeroTurnTakerController HeroTurnTakerController
        {
            // The as cast yields null when the owner is not a hero controller, for example on a
            // villain or environment card.
            get { return TurnTakerController as HeroTurnTakerController; }
        }

        public HeroTurnTaker HeroTurnTaker
        {
            get { return TurnTaker.ToHero(); }
        }

        public Card CharacterCard
        {
            get { return TurnTakerController.CharacterCard; }
        }

        public CharacterCardController CharacterCardController
        {
            get { return TurnTakerController.CharacterCardController; }
        }

        public SpecialStringMaker SpecialStringMaker { get; private set; }

        public bool UseUnityCoroutines
        {
            get { return GameController.UseUnityCoroutines; }
        }

        public int H
        {
            get { return GameController.Game.H; }
        }

        public bool IsGameAdvanced
        {
            get { return GameController.Game.IsAdvanced; }
        }

        public Journal Journal
        {
            get { return GameController.Game.Journal; }
        }

        public IEnumerable<HeroTurnTakerController> AllHeroControllers
        {
            get { return GameController.FindHeroTurnTakerControllers(); }
        }

        public bool IsBeingDestroyed { get; set; }

        /// <summary>
        /// When false, PlayCardAction leaves adding the triggers to the card's own Play.
        /// </summary>
        public bool AllowAddingTriggersBeforePlay { get; set; }

        /// <summary>
        /// Virtual, so a subclass can replace the true set in the constructor with a fixed answer
        /// of its own.
        /// </summary>
        public virtual bool AllowFastCoroutinesDuringPretend { get; set; }

        /// <summary>
        /// The card source handed out by the next GetCardSource call, once.
        /// </summary>
        public CardSource OverrideNextCardSource { get; set; }

        /// <summary>
        /// Lets the next action this card makes run while the card is on its other side.
        /// </summary>
        public bool AllowNextActionFromOtherSide { get; set; }

        public bool HasSpecialStrings
        {
            // Builds the whole list from SpecialStringMaker on each read and only checks that it
            // is not empty.
            get { return SpecialStringMaker.GetSpecialStrings().Any(); }
        }

        public bool HasWhenDestroyedTriggers
        {
            // Counts a trigger only when it listens for DestroyCardAction and lists DestroyCard
            // among its types; a trigger on destruction with other types does not count.
            get { return _triggers.Any(t => t.ActionType == typeof(DestroyCardAction) && t.Types.Contains(TriggerType.DestroyCard)); }
        }

        public bool HasAfterDestroyedActions
        {
            get { return _afterDestroyedActions.Count > 0; }
        }

        public bool CanBeMovedOutOfGame
        {
            // Not virtual, so no subclass can change this answer.
            get { return true; }
        }

        public bool RunModifyDamageAmountSimulationForThisCard { get; set; }

        #endregion Properties

        #region Hooks

        public virtual IEnumerator Play()
        {
            yield break;
        }

        public virtual void AddTriggers()
        {
        }

        public virtual void AddLastTriggers()
        {
        }

        public virtual IEnumerator UsePower(int index = 0)
        {
            // A card that offers a power but does not override this leaves a warning naming its
            // identifier and does nothing else.
            Log.Warning(string.Format("Empty implementation of CardController.UsePower: {0}", Card.Definition.Identifier));
            yield break;
        }

        public virtual IEnumerator ActivateAbility(string abilityKey)
        {
            yield break;
        }

        public virtual bool IsCardIndestructible(Card card)
        {
            return false;
        }

        /// <summary>
        /// Runs when this card could not be destroyed (CanBeDestroyed is false).
        /// </summary>
        public virtual IEnumerator DestroyAttempted(DestroyCardAction destroyCard)
        {
            yield break;
        }

        public virtual bool CanBeDestroyed
        {
            // When a subclass answers false, the destroy attempt calls DestroyAttempted instead of
            // removing the card.
            get { return true; }
        }

        public virtual bool CanOrderAffectOutcome(GameAction action)
        {
            return false;
        }

        public virtual bool IsActionConditionForRedirect(GameAction action)
        {
            return false;
        }

        public virtual IEnumerator BeforeFlipCardImmediateResponse()
        {
            yield break;
        }

        public virtual IEnumerator AfterFlipCardImmediateResponse()
        {
            yield break;
        }

        protected virtual IEnumerator AfterFlipCardResponse(FlipCardAction flipCard)
        {
            yield break;
        }

        public virtual bool HasFlippedSide
        {
            get { return false; }
        }

        /// <summary>
        /// The hero who makes this card's decisions: its own hero, or none for other cards.
        /// </summary>
        public virtual HeroTurnTakerController DecisionMaker
        {
            get { return HeroTurnTakerController; }
        }

        public virtual bool CanOtherCardGoNextToThisCard(Card card)
        {
            return true;
        }

        public virtual bool CanOtherCardBePlayed(Card card)
        {
            return true;
        }

        public virtual bool CanEnterPlay
        {
            get { return true; }
        }

        public virtual bool CanBePlayedInTurnPhase(TurnPhase turnPhase)
        {
            return true;
        }

        public virtual bool AllowSpecialStringsInEffectsList
        {
            get { return true; }
        }

        public virtual void AddDependentSpecialStrings()
        {
        }

        public virtual IEnumerable<Power> ContributePowersToCardController(CardController cardController)
        {
            // Returns null rather than an empty sequence, so a caller must check for null before
            // enumerating.
            return null;
        }

        public virtual bool IsCardVisibleToCardSource(Card card, CardSource cardSource)
        {
            return true;
        }

        public virtual bool IsTurnTakerVisibleToCardSource(TurnTaker tt, CardSource cardSource)
        {
            return true;
        }

        /// <summary>
        /// Null when this card has no say; false when it prevents the action.
        /// </summary>
        public virtual bool? AskIfActionCanBePerformed(GameAction gameAction)
        {
            // The base card leaves every action to the other cards and the rules.
            return null;
        }

        #endregion Hooks

        #region Core

        public CardSource GetCardSource(StatusEffect statusEffect = null)
        {
            // An override wins outright and is cleared, and in that case
            // AllowNextActionFromOtherSide is left untouched for the following call. Example: with
            // an override and the flag both set, the first call returns the override, the second
            // builds a source from the other side, and the third builds a plain one.
            if (OverrideNextCardSource != null)
            {
                CardSource result = OverrideNextCardSource;
                OverrideNextCardSource = null;
                return result;
            }
            bool fromOtherSide = AllowNextActionFromOtherSide;
            AllowNextActionFromOtherSide = false;
            // The flipped state is read now, so the source records the side the card was on when
            // it was made; the third argument is true only when a status effect was passed.
            return new CardSource(this, Card.IsFlipped, statusEffect != null, fromOtherSide);
        }

        /// <summary>
        /// What every card does as it is played, before its triggers and its own Play (which
        /// PlayCardAction runs afterwards): nothing for a plain card.
        /// </summary>
        public IEnumerator BasePlay()
        {
            yield break;
        }

        /// <summary>
        /// Triggers every card has, before its own: none in the base.
        /// </summary>
        public virtual void AddBaseTriggers()
        {
        }

        public IEnumerable<ITrigger> GetTriggers()
        {
            // Hands out the live list, so enumerating it while this card adds or removes a trigger
            // throws InvalidOperationException.
            return _triggers;
        }

        public IEnumerable<SpecialString> GetSpecialStrings(bool forEffectsList, bool forCard)
        {
            return SpecialStringMaker.GetSpecialStrings();
        }

        public virtual IEnumerable<SpecialString> GetSpecialStringsForOtherCard(Card card)
        {
            // An empty array, not null, unlike ContributePowersToCardController.
            return new SpecialString[0];
        }

        public ITrigger AddTrigger(ITrigger trigger)
        {
            // The local add comes first, so the trigger is already counted by this card when the
            // GameController takes it.
            _triggers.Add(trigger);
            GameController.AddTrigger(trigger);
            return trigger;
        }

        public ITrigger AddTrigger<T>(Func<T, bool> criteria, Func<T, IEnumerator> response, TriggerType type, TriggerTiming timing, ActionDescription actionDescription = ActionDescription.Unspecified, bool isConditional = false, bool requireActionSuccess = true, bool? isActionOptional = null) where T : GameAction
        {
            // Wraps the single type in a one-item array and passes every other argument through
            // unchanged.
            return AddTrigger<T>(criteria, response, new TriggerType[] { type }, timing, actionDescription, isConditional, requireActionSuccess, isActionOptional);
        }

        public ITrigger AddTrigger<T>(Func<T, bool> criteria, Func<T, IEnumerator> response, IEnumerable<TriggerType> types, TriggerTiming timing, ActionDescription actionDescription = ActionDescription.Unspecified, bool isConditional = false, bool requireActionSuccess = true, bool? isActionOptional = null) where T : GameAction
        {
            // Unspecified turns into null descriptions rather than a one-item list holding
            // Unspecified.
            IEnumerable<ActionDescription> descriptions = actionDescription == ActionDescription.Unspecified ? null : new ActionDescription[] { actionDescription };
            // The card source is fixed here through GetCardSource, so adding a trigger uses up any
            // pending override or other-side flag.
            Trigger<T> trigger = new Trigger<T>(GameController, criteria, response, types, timing, GetCardSource(), descriptions, isConditional, requireActionSuccess, isActionOptional);
            return AddTrigger(trigger);
        }

        public void RemoveTrigger(ITrigger trigger)
        {
            _triggers.Remove(trigger);
            GameController.RemoveTrigger(trigger);
        }

        public void RemoveAllTriggers()
        {
            // Iterates over a copy because RemoveTrigger shrinks _triggers during the loop.
            foreach (ITrigger trigger in _triggers.ToList())
            {
                RemoveTrigger(trigger);
            }
        }

        /// <summary>
        /// Returns the action, so that RemoveDestroyAction can take it away again.
        /// </summary>
        public Func<IEnumerator> AddBeforeDestroyAction(Func<IEnumerator> action)
        {
            // No duplicate check: adding the same delegate twice runs it twice, and one
            // RemoveDestroyAction call takes out only its first occurrence.
            _beforeDestroyActions.Add(action);
            return action;
        }

        public Func<IEnumerator> AddAfterDestroyedAction(Func<IEnumerator> action)
        {
            _afterDestroyedActions.Add(action);
            return action;
        }

        public void RemoveDestroyAction(BeforeOrAfter beforeOrAfter, Func<IEnumerator> action)
        {
            // Any value other than Before is treated as after-destroyed.
            if (beforeOrAfter == BeforeOrAfter.Before)
            {
                _beforeDestroyActions.Remove(action);
            }
            else
            {
                _afterDestroyedActions.Remove(action);
            }
        }

        /// <summary>
        /// Runs the actions this card does just before it is destroyed or leaves play.
        /// </summary>
        public IEnumerator PerformBeforeDestroyActions()
        {
            return RunAll(_beforeDestroyActions);
        }

        /// <summary>
        /// Runs the actions this card does once it has been destroyed.
        /// </summary>
        public IEnumerator PerformAfterDestroyedActions()
        {
            return RunAll(_afterDestroyedActions);
        }

        private IEnumerator RunAll(List<Func<IEnumerator>> actions)
        {
            // A snapshot, so an action that adds or removes destroy actions does not break this
            // loop; the change only shows in the next run.
            foreach (Func<IEnumerator> action in actions.ToList())
            {
                IEnumerator e = action();
                if (UseUnityCoroutines)
                {
                    // Under Unity each action is waited on before the next starts, which keeps
                    // them in the order they were added; otherwise each is passed to
                    // ExhaustCoroutine in the same order.
                    yield return GameController.StartCoroutine(e);
                }
                else
                {
                    GameController.ExhaustCoroutine(e);
                }
            }
        }

        public IEnumerator DoAction(GameAction action)
        {
            return GameController.DoAction(action);
        }

        public override string ToString()
        {
            return string.Format("[{0}: Card={1}]", GetType().Name, Card.Identifier);
        }

        #endregion Core
    }
}

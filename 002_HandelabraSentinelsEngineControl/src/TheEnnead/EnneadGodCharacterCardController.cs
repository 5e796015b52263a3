/*
 * Runs a shared rule set for villain god character cards that react when a card with a chosen
 * keyword lands in the villain trash, and that flip instead of being destroyed. A subclass
 * constructor registers one or more symbol actions; AddSideTriggers then turns each into an
 * after-move trigger on the front side, and each action is limited to once per turn by a card
 * property named from its index. On the flipped side, those triggers are replaced by a
 * subclass-supplied trigger plus one that stops this card dealing damage. A destroy attempt
 * becomes a flip, and just before flipping the card stops being a target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;
using Handelabra.Sentinels;

namespace Handelabra.Sentinels.Engine.Controller.TheEnnead
{
    public abstract class EnneadGodCharacterCardController : VillainCharacterCardController
    {
        /// <summary>
        /// Keyword strings that subclass predicates compare against a trashed card's keywords.
        /// </summary>
        protected const string Ankh = "{ankh}";
        protected const string Sun = "{sun}";
        protected const string Elements = "{elements}";

        private List<SymbolAction> _symbolActions;

        /// <summary>
        /// Index is the action's position in _symbolActions and is appended to "CardPutInTrash" to
        /// give each action its own once-per-turn flag.
        /// </summary>
        protected struct SymbolAction
        {
            public SymbolAction(int index, Func<string, bool> symbolCriteria, Func<IEnumerator> action, IEnumerable<TriggerType> triggerTypes)
            {
                this.Index = index;
                this.SymbolCriteria = symbolCriteria;
                this.Action = action;
                // Copies the trigger types into a new list, so the struct does not share the
                // caller's sequence.
                this.TriggerTypes = new List<TriggerType>(triggerTypes);
            }
            public int Index;
            public Func<string, bool> SymbolCriteria;
            public Func<IEnumerator> Action;
            public List<TriggerType> TriggerTypes;
        }

        /// <summary>
        /// The list is created here, before a subclass constructor body runs, so subclasses can
        /// call AddSymbolAction from their own constructors.
        /// </summary>
        public EnneadGodCharacterCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            _symbolActions = new List<SymbolAction>();
        }

        public override bool CanBeDestroyed
        {
            get
            {
                // The card is never destroyable; DestroyAttempted below answers a destroy attempt
                // by flipping the card.
                return false;
            }
        }

        /// <summary>
        /// Convenience overload for the usual pair of a general effect type and a symbol-specific
        /// type, as Geb passes DealDamage and EnneadElementsEffect.
        /// </summary>
        protected void AddSymbolAction(Func<string, bool> symbolCriteria, Func<IEnumerator> action, TriggerType triggerType, TriggerType symbolTriggerType)
        {
            this.AddSymbolAction(symbolCriteria, action, new TriggerType[] { triggerType, symbolTriggerType });
        }

        protected void AddSymbolAction(Func<string, bool> symbolCriteria, Func<IEnumerator> action, IEnumerable<TriggerType> triggerTypes)
        {
            // The index is the count before adding, so the first action gets 0 and the second gets
            // 1; the list only grows, so indexes stay unique.
            _symbolActions.Add(new SymbolAction(_symbolActions.Count(), symbolCriteria, action, triggerTypes));
        }

        public override void AddSideTriggers()
        {
            if(!Card.IsFlipped)
            {
                // Each trigger fires after a move into this turn taker's trash, when any keyword
                // of the moved card passes the action's criteria and that action's flag has not
                // been set this turn.
                foreach(SymbolAction symAction in _symbolActions)
                {
                    base.AddSideTrigger(AddTrigger<MoveCardAction>(m => m.Destination == TurnTaker.Trash && !base.HasBeenSetToTrueThisTurn("CardPutInTrash" + symAction.Index) && m.CardToMove.Definition.Keywords.Any(symAction.SymbolCriteria), m => SymbolicAction(symAction), symAction.TriggerTypes, TriggerTiming.After));
                }
            }
            else
            {
                // Flipped side: the front-side symbol triggers are not added.
                base.AddSideTrigger(AddIncapacitatedTrigger());

                //Can't deal damage when defeated
                base.AddSideTrigger(AddCannotDealDamageTrigger(c => c == Card));
            }
        }

        /// <summary>
        /// Subclasses supply what the flipped, defeated card does each turn.
        /// </summary>
        protected abstract ITrigger AddIncapacitatedTrigger();

        public override IEnumerator BeforeFlipCardImmediateResponse()
        {
            // Removing target status first means the flipped card is no longer a target.
            IEnumerator coroutine = RemoveTarget(Card);
            // Either yields the coroutine started by the game controller, or runs it to completion
            // at once and yields null; the same pattern recurs below.
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }


        public override IEnumerator DestroyAttempted(DestroyCardAction destroyCard)
        {
            // The flip carries the destroy action's source, and it replaces the destruction.
            FlipCardAction action = new FlipCardAction(GameController, this, destroyCard.ActionSource);
            IEnumerator coroutine = DoAction(action);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

        private IEnumerator SymbolicAction(SymbolAction symbolAction)
        {
            // The flag is set before the action runs, so the trigger's criteria reject any later
            // trash move of a matching card this turn, including moves the action itself causes.
            SetCardPropertyToTrueIfRealAction("CardPutInTrash" + symbolAction.Index);
            IEnumerator coroutine = symbolAction.Action();
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }

    }
}

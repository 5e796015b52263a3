/*
 * Two unrelated pieces live here: a multi-pick turn taker selection and the card controller for
 * Wrest the Mind. SelectTurnTakersDecision creates one SelectTurnTakerDecision per call to
 * GetNextSelectTurnTakerDecision and records each one, so later picks can exclude earlier ones and
 * Completed can compare the count against NumberOfTurnTakers. WrestTheMindCardController moves its
 * card next to a non-character target, then watches damage that this target deals. A
 * before-trigger offers to redirect that damage and counts successful redirects. While that count
 * is positive, an after-trigger deals 3 psychic damage to the source and 3 to this card's own
 * character card, then lowers the count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class SelectTurnTakersDecision : DecisionBase
    {
        /// <summary>
        /// Number of picks after which further sub-decisions become optional; when null, no
        /// sub-decision is ever made optional.
        /// </summary>
        public int? RequiredDecisions;

        public bool ReadyForNext;

        /// <summary>
        /// Holds every sub-decision handed out, in order, and the list grows when a sub-decision is
        /// created, not when it is answered; its count drives Completed, SequenceIndex and the
        /// optional flag.
        /// </summary>
        protected List<SelectTurnTakerDecision> _selectTurnTakerDecisions;

        /// <summary>
        /// maximumToSelect, optional and requiredTurnTakers are alternate names some callers use for
        /// numberOfTurnTakers, isOptional and requiredDecisions. singleCardSource is accepted but not stored.
        /// </summary>
        public SelectTurnTakersDecision(GameController gameController, HeroTurnTakerController hero, LinqTurnTakerCriteria criteria, SelectionType type, int? numberOfTurnTakers = null, bool isOptional = false, int? requiredDecisions = null, bool eliminateOptions = true, bool allowAutoDecide = false, int? numberOfCards = null, Func<string> extraInfo = null, CardSource cardSource = null, int? maximumToSelect = null, bool optional = false, int? requiredTurnTakers = null, bool singleCardSource = false) : base(gameController, hero, cardSource, null, (GameAction)null)
        {
            GameController = gameController;
            SelectionType = type;
            Criteria = criteria;
            // The primary parameter wins whenever it is non-null, so numberOfTurnTakers 3 with
            // maximumToSelect 2 gives 3.
            NumberOfTurnTakers = numberOfTurnTakers ?? maximumToSelect;
            IsOptional = isOptional || optional;
            RequiredDecisions = requiredDecisions ?? requiredTurnTakers;
            EliminateOptions = eliminateOptions;
            _selectTurnTakerDecisions = new List<SelectTurnTakerDecision>();
            AllowAutoDecide = allowAutoDecide;
            NumberOfCards = numberOfCards;
            ExtraInfo = extraInfo;
        }

        public bool AutoDecided { get; private set; }

        public override bool Completed
        {
            get
            {
                // With a null NumberOfTurnTakers, only Skip or setting FinishedSelecting ends the
                // selection. For example, with NumberOfTurnTakers 3, the third call to
                // GetNextSelectTurnTakerDecision makes this true.
                if (FinishedSelecting)
                {
                    return true;
                }
                if (NumberOfTurnTakers.HasValue && _selectTurnTakerDecisions.Count == NumberOfTurnTakers.Value)
                {
                    return true;
                }
                return false;
            }
        }

        public LinqTurnTakerCriteria Criteria { get; private set; }

        public bool EliminateOptions { get; private set; }

        public bool FinishedSelecting { get; set; }

        public int? NumberOfTurnTakers { get; private set; }

        public int? NumberOfCards { get; private set; }

        public IEnumerable<SelectTurnTakerDecision> SelectCardDecisions => _selectTurnTakerDecisions;

        /// <summary>
        /// Only sets the flag, which is applied to sub-decisions created after this call.
        /// </summary>
        public override void AutoDecide()
        {
            AutoDecided = true;
        }

        public override void ChooseIndex(int index)
        {
        }

        public virtual SelectTurnTakerDecision GetNextSelectTurnTakerDecision()
        {
            IEnumerable<TurnTaker> enumerable = GameController.FindTurnTakersWhere(Criteria.Criteria);
            // Drops turn takers already chosen by earlier sub-decisions, so the same turn taker
            // cannot be picked twice.
            if (EliminateOptions)
            {
                enumerable = from turnTaker in enumerable
                             where _selectTurnTakerDecisions.Where((SelectTurnTakerDecision d) => d.SelectedTurnTaker == turnTaker).Count() == 0
                             select turnTaker;
            }
            // With RequiredDecisions 1, the first call sees count 0 and is required. The second
            // call sees count 1 and is optional.
            bool optional = RequiredDecisions.HasValue && RequiredDecisions.Value <= _selectTurnTakerDecisions.Count;
            SelectTurnTakerDecision selectTurnTakerDecision = new SelectTurnTakerDecision(GameController, HeroTurnTakerController, enumerable, SelectionType, optional, AllowAutoDecide, NumberOfCards, GameAction, ExtraInfo, CardSource);
            // One-based, so the first sub-decision gets 1.
            selectTurnTakerDecision.SequenceIndex = _selectTurnTakerDecisions.Count() + 1;
            if (AutoDecided)
            {
                selectTurnTakerDecision.AutoDecide();
            }
            // Added only after construction, so the optional flag and SequenceIndex above use the
            // count from before this pick.
            _selectTurnTakerDecisions.Add(selectTurnTakerDecision);
            return selectTurnTakerDecision;
        }

        /// <summary>
        /// Ends the whole multi-pick, not just the current sub-decision, because Completed then
        /// returns true.
        /// </summary>
        public override void Skip()
        {
            FinishedSelecting = true;
        }
    }
}
namespace Handelabra.Sentinels.Engine.Controller.TheVisionary
{
    public class WrestTheMindCardController : CardController
    {
        public WrestTheMindCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            base.AllowAddingTriggersBeforePlay = false;
            // Counts redirects still waiting for their after-damage penalty.
            RedirectedDamage = 0;
        }

        public override bool AllowFastCoroutinesDuringPretend => false;

        private int RedirectedDamage { get; set; }

        public override void AddTriggers()
        {
            // Both triggers fire only for damage whose source is the card this card sits next to.
            // This one runs before the damage is dealt and offers the redirect.
            AddTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource == base.Card.Location.OwnerCard, RedirectDamageResponse, TriggerType.RedirectDamage, TriggerTiming.Before, ActionDescription.Unspecified, false, true, new bool?(true));
            // The RedirectedDamage check means the penalty follows only damage that was actually
            // redirected.
            AddTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource == base.Card.Location.OwnerCard && RedirectedDamage > 0, TakeDamageResponse, TriggerType.DealDamage, TriggerTiming.After, ActionDescription.Unspecified, false, true, null);
            AddIfTheCardThatThisCardIsNextToLeavesPlayDestroyThisCardTrigger();
        }

        public override IEnumerator Play()
        {
            // Character cards are excluded, so this card can only attach to non-character targets.
            IEnumerator moveE = SelectCardAndMoveThisCardNextToIt((Card card) => card.IsTarget && !card.IsCharacter, null, true);
            // Under Unity the move runs as a coroutine; otherwise it runs to completion here and
            // then yields once.
            if (base.UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(moveE);
            }
            else
            {
                GameController.ExhaustCoroutine(moveE);
                yield return null;
            }
            yield break;
        }

        private IEnumerator RedirectDamageResponse(DealDamageAction dealDamage)
        {
            List<SelectCardDecision> selectedTarget = new List<SelectCardDecision>();
            // The new target must be in play and must differ from the original target. The
            // decision is collected in selectedTarget so its outcome can be checked afterward.
            IEnumerator redirecteE = SelectTargetAndRedirectDamage(dealDamage, (Card card) => card.IsInPlay && card.IsTarget && card != dealDamage.Target, true, selectedTarget);
            if (base.UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(redirecteE);
            }
            else
            {
                GameController.ExhaustCoroutine(redirecteE);
                yield return null;
            }
            // If the player declines or no card is chosen, the count stays unchanged and no
            // penalty follows.
            if (selectedTarget.Count() > 0 && selectedTarget.FirstOrDefault().SelectedCard != null)
            {
                RedirectedDamage++;
            }
            yield break;
        }

        private IEnumerator TakeDamageResponse(DealDamageAction dealDamage)
        {
            // The character card deals 3 psychic damage to the damage source first, and then 3 to
            // itself.
            IEnumerator damageE = DealDamage(base.CharacterCard, dealDamage.DamageSource, 3, DamageType.Psychic);
            if (base.UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damageE);
            }
            else
            {
                GameController.ExhaustCoroutine(damageE);
                yield return null;
            }
            damageE = DealDamage(base.CharacterCard, base.CharacterCard, 3, DamageType.Psychic);
            if (base.UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(damageE);
            }
            else
            {
                GameController.ExhaustCoroutine(damageE);
                yield return null;
            }
            // Decrementing after both hits means each redirect pays its penalty once: one redirect
            // raises the count to 1, and this trigger brings it back to 0.
            RedirectedDamage--;
            yield break;
        }
    }
}

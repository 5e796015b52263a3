/*
 * Makes villain cards that would act at the end of the villain turn act at the start of it
 * instead, and undoes this when the card leaves play. Triggers on villain phase changes, flips and
 * plays rescan every villain phase-change trigger and rewrite the criteria of any that would match
 * an end-of-villain-turn phase change. Each rewritten trigger and its original criteria are stored
 * in two shared collections, which the before-destroy action reads to put the original criteria
 * back. A start-of-turn trigger only posts an explanatory message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.AbsoluteZero
{
    public class SubZeroAtmosphereCardController : CardController
    {
        public SubZeroAtmosphereCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(GameController.FindVillainTurnTakerController().TurnTaker, ((PhaseChangeAction p) => SendMessage(Card.Title + " causes villain cards that would act at the end of the villain turn to instead act at the start of the villain turn...")), TriggerType.ShowMessage);
        }

        private List<ITrigger> _changesMade;

        private Dictionary<ITrigger, Func<PhaseChangeAction, bool>> _originalCriteria;

        public override void AddLastTriggers()
        {
            // Both collections are rebuilt here, so any earlier record of rewritten triggers is
            // dropped when these triggers are registered again.
            _changesMade = new List<ITrigger>();
            _originalCriteria = new Dictionary<ITrigger, Func<PhaseChangeAction, bool>>();

            // Runs before a villain phase change resolves, so triggers added since the last scan
            // are already moved when the new phase is matched; the flip and play triggers below
            // rescan after a villain card's triggers may have changed.
            AddTrigger<PhaseChangeAction>(phaseChange => phaseChange.ToPhase.TurnTaker.IsVillain, ApplyChangesResponse, TriggerType.ChangeTriggerCriteria, TriggerTiming.Before);
            AddTrigger<FlipCardAction>(flipCard => flipCard.CardToFlip.Card.IsVillain, ApplyChangesResponse, TriggerType.ChangeTriggerCriteria, TriggerTiming.After);
            AddTrigger<PlayCardAction>(playCard => playCard.CardToPlay.IsVillain, ApplyChangesResponse, TriggerType.ChangeTriggerCriteria, TriggerTiming.After);

            // Restoring before destruction puts every rewritten trigger back to its own criteria.
            AddBeforeDestroyAction(RestoreTriggersOnDestroy);
        }

        public override IEnumerator Play()
        {
            // Play registers the rewriting triggers by calling AddLastTriggers, which also resets
            // the stored changes.
            AddLastTriggers();
            yield return null;
        }

        private void ApplyChanges(IEnumerable<ITrigger> phaseChangeTriggers)
        {
            // A synthetic phase change into the villain's first end phase is the probe: a trigger
            // counts as end-of-villain-turn if its criteria accept it.
            PhaseChangeAction endOfVillainTurn = new PhaseChangeAction(GetCardSource(), null, GameController.FindVillainTurnTakerController().TurnTaker.TurnPhases.First(phase => phase.IsEnd));
            IEnumerable<ITrigger> triggers = from trigger in phaseChangeTriggers
                                             where trigger.DoesMatchTypeAndCriteria(endOfVillainTurn)
                                             select trigger;

            // A trigger already rewritten now demands a start phase, so it fails the end-phase
            // probe and is never wrapped twice.
            foreach (ITrigger trigger in triggers)
            {
                Trigger<PhaseChangeAction> phaseChangeTrigger = trigger as Trigger<PhaseChangeAction>;
                ApplyChangeTo(phaseChangeTrigger);
            }
        }

        private IEnumerator ApplyChangesResponse(GameAction action)
        {
            // Only phase-change triggers from villain cards are candidates.
            ApplyChanges(GameController.GetTriggers(trigger => trigger.ActionType == typeof(PhaseChangeAction) && trigger.CardSource.Card.IsVillain));
            yield return null;
        }

        private void ApplyChangeTo(Trigger<PhaseChangeAction> trigger)
        {
            // Moves the criteria to the start of the villain turn, keeping the original conditions.
            Func<PhaseChangeAction, bool> original = trigger.Criteria;
            _originalCriteria[trigger] = original;
            // Example: a trigger that fired on the villain end phase now fires when the villain
            // turn's start phase begins, and its original check is still run, but against the
            // synthetic end-phase action rather than the real one.
            trigger.Criteria = phaseChange => phaseChange.ToPhase.IsStart && phaseChange.ToPhase.TurnTaker == GameController.FindVillainTurnTakerController().TurnTaker && original(new PhaseChangeAction(GetCardSource(), null, GameController.FindVillainTurnTakerController().TurnTaker.TurnPhases.First(phase => phase.IsEnd)));
            _changesMade.Add(trigger);
        }

        private IEnumerator RestoreTriggersOnDestroy()
        {
            foreach (ITrigger trigger in _changesMade)
            {
                Trigger<PhaseChangeAction> pcTrigger = trigger as Trigger<PhaseChangeAction>;
                pcTrigger.Criteria = _originalCriteria[trigger];
                // If the villain's start phase is already under way, that card's controller gets a
                // temporary inhibitor on all its phase-change actions, with an exception that
                // still lets this card itself be moved.
                if (GameController.ActiveTurnPhase.TurnTaker.IsVillain && GameController.ActiveTurnPhase.IsStart)
                {
                    GameController.AddTemporaryInhibitor<PhaseChangeAction>(trigger.CardSource.CardController, phaseChange => true);
                    GameController.AddInhibitorException(trigger.CardSource.CardController, action => action is MoveCardAction && (action as MoveCardAction).CardToMove == this.Card);
                }
            }
            yield return null;
        }
    }
}

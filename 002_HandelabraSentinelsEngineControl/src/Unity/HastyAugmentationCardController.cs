/*
 * The hero picks a hero to use a power, and damage from the card whose power is used goes up by 2
 * while that power resolves. Three chained triggers capture each choice as it happens: the chosen
 * turn taker, then the power's card. Each trigger removes itself and installs the next. Play
 * removes all three once the power finishes, so the boost does not outlast it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class HastyAugmentationCardController : CardController
    {
        public HastyAugmentationCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// These handles let each step of the chain, and Play at the end, remove the triggers it
        /// added. The two stored choices filter the later triggers.
        /// </summary>
        private ITrigger _makeDecisionTrigger;
        private ITrigger _usePowerTrigger;
        private TurnTaker _turnTakerSelected;
        private CardController _powerSourceSelected;
        private ITrigger _increaseDamageTrigger;

        public override IEnumerator Play()
        {
            // The decision trigger must exist before SelectHeroToUsePower runs, because the
            // turn-taker choice is made inside it. The filter on CardSource ignores selections
            // made by other cards.
            this._makeDecisionTrigger = base.AddTrigger<MakeDecisionAction>((MakeDecisionAction d) => d.Decision is SelectTurnTakerDecision && d.Decision.CardSource.CardController == this, new Func<MakeDecisionAction, IEnumerator>(this.IncreaseDamageForTurnTakerResponse), new TriggerType[] { TriggerType.Hidden }, TriggerTiming.After, null, false, true, null);

            //select hero to use power
            IEnumerator coroutine = SelectHeroToUsePower(this.HeroTurnTakerController, false, true, false, null, null, true);
            if (UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            // Cleanup runs after the selected power has resolved, so the +2 increase covers
            // exactly that one use.
            RemoveTrigger(this._makeDecisionTrigger);
            RemoveTrigger(this._usePowerTrigger);
            RemoveTrigger(this._increaseDamageTrigger);

            yield break;
        }

        /// <summary>
        /// This fires once the turn-taker choice is made. It removes itself so later selections are
        /// not caught, and records the chosen hero for the power filter.
        /// </summary>
        private IEnumerator IncreaseDamageForTurnTakerResponse(MakeDecisionAction action)
        {
            RemoveTrigger(this._makeDecisionTrigger);
            this._turnTakerSelected = (action.Decision as SelectTurnTakerDecision).SelectedTurnTaker;

            // The trigger is timed Before, so the boost is installed before the power deals any
            // damage.
            this._usePowerTrigger = base.AddTrigger<UsePowerAction>((UsePowerAction p) => p.Power.TurnTakerController.TurnTaker == this._turnTakerSelected, new Func<UsePowerAction, IEnumerator>(this.IncreaseDamageFromPowerResponse), TriggerType.Hidden, TriggerTiming.Before, ActionDescription.Unspecified, false, true, null);

            yield return null;
            yield break;
        }

        /// <summary>
        /// This catches the first power used by the chosen hero and removes its own trigger, so
        /// only that power's card controller is recorded.
        /// </summary>
        private IEnumerator IncreaseDamageFromPowerResponse(UsePowerAction power)
        {
            RemoveTrigger(this._usePowerTrigger);
            this._powerSourceSelected = power.Power.CardController;

            // Only damage whose card source is that controller is increased. For example, a power
            // that deals 3 damage deals 5 instead.
            this._increaseDamageTrigger = base.AddIncreaseDamageTrigger((DealDamageAction dd) => dd.CardSource.CardController == this._powerSourceSelected, 2);

            yield return null;
            yield break;
        }
    }
}

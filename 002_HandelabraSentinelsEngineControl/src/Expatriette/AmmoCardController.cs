/*
 * Base class for ammo cards that attach to a gun. Playing one moves it next to a card that passes
 * the IsGun test, and its triggers then react only to powers of the card it sits beside. Before
 * such a power resolves, the subclass's BeforeDamageResponse runs. After the power resolves,
 * temporary triggers are removed and the ammo card is destroyed, so each ammo card affects a
 * single power use. If the card it sits beside moves, the ammo card goes to its owner's play area.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public abstract class AmmoCardController : CardController
    {
        protected ITrigger _usePowerTrigger;
        protected List<ITrigger> _triggers;

        public AmmoCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            // Stops these triggers from being added before the card is in play.
            AllowAddingTriggersBeforePlay = false;
            _triggers = new List<ITrigger>();
        }

        public override IEnumerator Play()
        {
            IEnumerator coroutine = SelectCardAndMoveThisCardNextToIt(c => c.IsGun, null, true);

            // The engine either runs the step as a Unity coroutine or drains it synchronously with
            // ExhaustCoroutine. Every card controller here repeats this split.
            if (UseUnityCoroutines)
                yield return GameController.StartCoroutine(coroutine);
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }

            yield return null;
        }

        public override void AddTriggers()
        {
            _usePowerTrigger = AddTrigger(
                (UsePowerAction p) => IsNextToCard(p.Power.CardController.Card),
                BeforeDamageResponse,
                TriggerType.AddTrigger,
                TriggerTiming.Before);

            AddTrigger(
                (UsePowerAction p) => IsNextToCard(p.Power.CardController.Card),
                AfterPowerResponse,
                TriggerType.RemoveTrigger,
                TriggerTiming.After
            );

            AddTrigger(
                (MoveCardAction d) => IsNextToCard(d.CardToMove),
                d => MoveCard(Card, TurnTaker.PlayArea),
                TriggerType.MoveCard,
                TriggerTiming.After);
        }

        protected abstract IEnumerator BeforeDamageResponse(UsePowerAction power);

        private IEnumerator AfterPowerResponse(UsePowerAction action)
        {
            // Temporary triggers are cleared before the card is destroyed, so none outlast the one
            // power use they were added for.
            RemoveTemporaryTriggers();

            IEnumerator coroutine = DestroyCard(Card);

            if (UseUnityCoroutines)
                yield return GameController.StartCoroutine(coroutine);
            else
            {
                GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}

/*
 * The work happens in DoActionOnSuccess, a coroutine that clears IsSuccessful on the target
 * action, flags a target decision as cancelled and logs the cancel; the constructors only store
 * the target and the two flags.
 */
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Cancels another action, so that it does nothing when it is performed. Cancelling a
    /// decision also marks the decision cancelled, so the series it belongs to stops. A cancel
    /// made with canBeCancelledByCancelAction false cannot itself be cancelled.
    /// </summary>
    public class CancelAction : GameAction
    {
        public CancelAction(GameController gameController, GameAction actionToCancel, bool showOutput = true, bool canBeCancelledByCancelAction = true)
            : base(gameController)
        {
            this.ActionToCancel = actionToCancel;
            this.ShowOutput = showOutput;
            this.CanBeCancelledByCancelAction = canBeCancelledByCancelAction;
        }

        /// <summary>
        /// Takes its GameController from the card source, then records that source as CardSource.
        /// </summary>
        public CancelAction(CardSource cardSource, GameAction actionToCancel, bool showOutput = true, bool canBeCancelledByCancelAction = true)
            : this(cardSource.GameController, actionToCancel, showOutput, canBeCancelledByCancelAction)
        {
            this.CardSource = cardSource;
        }

        public GameAction ActionToCancel { get; private set; }

        public bool CanBeCancelledByCancelAction { get; private set; }

        public override string ToString()
        {
            return string.Format("[CancelAction: Source={0}, ActionToCancel={1}]", SourceString, ActionToCancel);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // A cancel marked uncancellable is left as it is: nothing is changed or logged, and
            // the coroutine ends without yielding anything.
            CancelAction cancel = ActionToCancel as CancelAction;
            if (cancel != null && !cancel.CanBeCancelledByCancelAction)
            {
                yield break;
            }
            // Clearing IsSuccessful is what cancels the target, for decisions and other actions
            // alike.
            ActionToCancel.IsSuccessful = false;
            MakeDecisionAction makeDecision = ActionToCancel as MakeDecisionAction;
            if (makeDecision != null)
            {
                // Only a MakeDecisionAction carries a Decision, so other targets skip this flag.
                makeDecision.Decision.WasCancelled = true;
            }
            if (ShowOutput != false)
            {
                Log.Debug(LogName.ResolvedAction, string.Format("{0} cancels {1}.", SourceString, ActionToCancel));
            }
            yield return null;
        }
    }
}

/*
 * Wraps a change to which triggers may respond to another action in a game action of its own, so
 * the change goes through the GameController's action handling, where it can be answered by other
 * cards before it takes effect.
 */
using System;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Limits which triggers may respond to another action.
    /// </summary>
    public class ChangeActionRespondersAction : GameAction
    {
        public ChangeActionRespondersAction(GameController gameController, GameAction action, Func<ITrigger, bool> responders)
            : base(gameController)
        {
            this.Action = action;
            this.NewResponders = responders;
        }

        public ChangeActionRespondersAction(CardSource cardSource, GameAction action, Func<ITrigger, bool> responders)
            : this(cardSource.GameController, action, responders)
        {
            this.CardSource = cardSource;
        }

        public GameAction Action { get; private set; }

        public Func<ITrigger, bool> NewResponders { get; private set; }

        public override string ToString()
        {
            return string.Format("[ChangeActionRespondersAction: Source={0}, Action={1}]", SourceString, Action);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // Replaces the target's Responders outright rather than combining it, so any earlier
            // filter on that action is lost.
            Action.Responders = NewResponders;
            yield return null;
        }
    }
}

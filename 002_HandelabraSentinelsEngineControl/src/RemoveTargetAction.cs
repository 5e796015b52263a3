/*
 * Makes a card stop being a target as a game action. The card is stored at construction, and on
 * success Card.RemoveTarget changes it before a debug line is logged.
 */
using System.Collections;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// A card stops being a target: it loses its HP and maximum HP.
    /// </summary>
    public class RemoveTargetAction : GameAction
    {
        public RemoveTargetAction(GameController gameController, Card cardToRemoveTarget)
            : base(gameController)
        {
            this.CardToRemoveTarget = cardToRemoveTarget;
        }

        public RemoveTargetAction(CardSource cardSource, Card cardToRemoveTarget)
            : this(cardSource.GameController, cardToRemoveTarget)
        {
            // The chained constructor stores only the card, so this overload adds the card source
            // afterwards.
            this.CardSource = cardSource;
        }

        public Card CardToRemoveTarget { get; private set; }

        public override string ToString()
        {
            return string.Format("[RemoveTargetAction: Source={0}, Card={1}]", SourceString, CardToRemoveTarget);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // The card keeps its HP until the returned enumerator is first advanced, because this
            // line only runs then.
            CardToRemoveTarget.RemoveTarget();
            Log.Debug(LogName.ResolvedAction, CardToRemoveTarget.Title + " is no longer a target.");
            yield return null;
        }
    }
}

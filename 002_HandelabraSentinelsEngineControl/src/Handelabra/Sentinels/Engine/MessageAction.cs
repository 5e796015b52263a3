/*
 * Represents a game action that carries a text message with a priority, an optional set of related
 * cards and a flag for showing the card source. When the action succeeds, it passes itself to the
 * game controller's message event. That event runs either as a Unity coroutine or is driven to
 * completion at once. The CardSource constructor takes the controller from the card source and
 * then records that source.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine
{
    public class MessageAction : GameAction
    {
        public MessageAction(GameController gameController, string message, Priority priority, IEnumerable<Card> associatedCards, bool showCardSource) : base(gameController)
        {
            this.Message = message;
            this.Priority = priority;
            this.AssociatedCards = associatedCards;
            this.ShowCardSource = showCardSource;
        }

        public MessageAction(CardSource cardSource, string message, Priority priority, IEnumerable<Card> associatedCards, bool showCardSource) : this(cardSource.GameController, message, priority, associatedCards, showCardSource)
        {
            // The chained constructor has already set every other field, so this only adds the
            // source.
            CardSource = cardSource;
        }
        
        //Trigger event to make this message appear on the game log and anywhere else that ~cares~ that this specific message occurred
        protected override IEnumerator DoActionOnSuccess()
        {
            // The controller receives the whole action, so listeners can read Message, Priority,
            // AssociatedCards and ShowCardSource from it.
            IEnumerator makeDecisionE = GameController.SendMessageEvent(this);
            if (base.UseUnityCoroutines)
            {
                yield return GameController.StartCoroutine(makeDecisionE);
            }
            else
            {
                // Without Unity coroutines, the event runs synchronously to its end, and a single
                // null is yielded so the caller still gets one step.
                GameController.ExhaustCoroutine(makeDecisionE);
                yield return null;
            }
        }

        public string Message
        {
            get;
            set;
        }
        
        public Priority Priority
        {
            get;
            set;
        }

        //Card that created/triggered the message
        public IEnumerable<Card> AssociatedCards
        {
            get; set;
        }

        public bool HasAssociatedCards
        {
            get
            {
                // The null check comes first, so a missing sequence gives false instead of
                // throwing. Count() walks the whole sequence, and an empty one also gives false.
                return AssociatedCards != null && AssociatedCards.Count() > 0;
            }
        }

        public bool ShowCardSource
        {
            get; set;
        }
    }
}

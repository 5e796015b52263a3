/*
 * Gives the card one trigger: after a villain target is actually destroyed, the top card of the
 * environment deck is played with a message.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TombOfAnubis
{
	public class AkanaCardController : CardController
    {
        public AkanaCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Because WasCardDestroyed is also checked, an attempt whose destruction did not
            // happen plays nothing.
            AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.CardToDestroy.Card.IsVillain && d.CardToDestroy.Card.IsTarget && d.WasCardDestroyed, PlayTheTopCardOfTheEnvironmentDeckWithMessageResponse, TriggerType.PlayCard, TriggerTiming.After);
        }
	}
}

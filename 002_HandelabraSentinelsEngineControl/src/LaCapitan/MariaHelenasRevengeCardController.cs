/*
 * Watches destroy actions, and after one actually removes a villain target, the villain character
 * card deals H - 1 psychic damage to hero cards that match the filter.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
    public class MariaHelenasRevengeCardController : CardController
    {
        public MariaHelenasRevengeCardController(Card card, TurnTakerController controller) : base(card, controller) { }

        public override void AddTriggers()
        {
            // WasCardDestroyed keeps a prevented destruction from firing the response. The After
            // timing means the damage follows the completed destruction.
            this.AddTrigger((DestroyCardAction d) => d.CardToDestroy.Card.IsVillain && d.CardToDestroy.Card.IsTarget && d.WasCardDestroyed, (DestroyCardAction p) => DealDamage(CharacterCard, (Card c) => c.IsHero, H - 1, DamageType.Psychic), TriggerType.DealDamage, TriggerTiming.After);
        }
    }
}

/*
 * Heals the character card by the current hit points of each environment target that is played
 * after this card.
 */
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.AkashBhuta
{
    public class AlliesOfTheEarthCardController : CardController
    {
        public AlliesOfTheEarthCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Both play indexes must be set and the new card's must be higher, so a later target
            // with 5 HP heals 5.
            AddTrigger<PlayCardAction>((PlayCardAction p) => p.CardToPlay.IsEnvironment && p.CardToPlay.IsTarget && p.CardToPlay.PlayIndex.HasValue && Card.PlayIndex.HasValue && p.CardToPlay.PlayIndex.Value > Card.PlayIndex.Value, (PlayCardAction p) => this.GainHP(this.CharacterCard, p.CardToPlay.HitPoints.Value), TriggerType.GainHP, TriggerTiming.After);
        }
    }
}

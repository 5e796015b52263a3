/*
 * Registers only an end-of-turn trigger for its owner, which runs the inherited
 * DestroyThisCardResponse. The card defines no other behavior of its own.
 */
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.TheBlock
{
    public class PrisonRiotCardController : CardController
    {
        public PrisonRiotCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            AddEndOfTurnTrigger(TurnTaker, DestroyThisCardResponse, TriggerType.DestroyCard);
        }
    }
}

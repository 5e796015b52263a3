/*
 * GoodGuyCardController that aims the shared deck behaviour at the villain deck.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.RookCity
{
    public class TonyTaurusCardController : GoodGuyCardController
    {
        // use the villain turn taker
        public TonyTaurusCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The inherited end-of-turn response reads this field when it fires, choosing which
            // deck gets revealed and cleaned up.
            base.TurnTakerControllerDeckToManipulate = GameController.FindVillainTurnTakerController();
            base.AddTriggers();
        }
    }
}

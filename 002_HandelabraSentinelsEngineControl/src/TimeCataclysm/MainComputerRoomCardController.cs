using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TimeCataclysm
{
    /// <summary>
    /// Keeps the villain deck flowing and gives players a draw every turn while in play.
    /// </summary>
    public class MainComputerRoomCardController : CardController
    {
        public MainComputerRoomCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // At the end of your turn, play the top card of the villain deck.
            base.AddEndOfTurnTrigger(tt => tt == TurnTaker, (PhaseChangeAction phase) => PlayTheTopCardOfTheVillainDeckResponse(phase), TriggerType.PlayCard);

            // At the start of your turn, each player draws a card.
            AddStartOfTurnTrigger(tt => tt == TurnTaker, (PhaseChangeAction p) => this.EachPlayerDrawsACard(), TriggerType.DrawCard);
        }
    }
}

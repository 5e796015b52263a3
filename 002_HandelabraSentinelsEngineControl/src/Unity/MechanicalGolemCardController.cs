/*
 * Keeps a mechanical golem from being played during its owner's play phase, and shows a notice
 * explaining this while the card is out of play in that phase.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public abstract class MechanicalGolemCardController : CardController
    {
        public MechanicalGolemCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            SpecialString specialString = SpecialStringMaker.ShowSpecialString(() => "This card cannot be played now because it is " + TurnTaker.Name + "'s play phase.", null, null);
            specialString.Condition = () => GameController.HasGameStarted && !Card.IsInPlay && GameController.ActiveTurnPhase.TurnTaker == TurnTaker && GameController.ActiveTurnPhase.Phase == Phase.PlayCard;
        }

        public override bool CanBePlayedInTurnPhase(TurnPhase turnPhase)
        {
            // Play is blocked only when the phase belongs to this card's turn taker and is the
            // play phase; other players' play phases allow it.
            return !(turnPhase.TurnTaker == TurnTaker && turnPhase.Phase == Phase.PlayCard);
        }
    }
}

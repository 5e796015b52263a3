/*
 * An underboss that plays the top villain deck card at the start of its turn and, through its base
 * class, replays an Informant from the villain trash.
 */
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheChairman
{
    public class TheBrokerCardController : UnderbossCardController
    {
        public TheBrokerCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            this.CardIdentifierToSearchForAtEndOfTurn = "Informant";
        }

        public override void AddTriggers()
        {
            AddStartOfTurnTrigger(this.TurnTaker, this.PlayTheTopCardOfTheVillainDeckResponse, TriggerType.PlayCard);
            base.AddTriggers();
        }
    }
}

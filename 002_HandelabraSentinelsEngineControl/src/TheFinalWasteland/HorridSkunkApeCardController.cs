using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using System.Linq;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.TheFinalWasteland
{
    public class HorridSkunkApeCardController : CardController
    {
        public HorridSkunkApeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // At the end of the turn, Horrid Skunk-Ape deals every other target 1 melee damage.
            AddDealDamageAtEndOfTurnTrigger(this.TurnTaker, base.Card, (Card c) => c != base.Card, TargetType.All, 1, DamageType.Melee, false, false, 1, 1 , null, null);
        }
    }
}

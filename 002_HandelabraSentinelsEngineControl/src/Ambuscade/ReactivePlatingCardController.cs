using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Ambuscade
{
    public class ReactivePlatingCardController : CardController
    {
        public ReactivePlatingCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // Reduce damage dealt to Ambuscade and this card by 1.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.Target == CharacterCard || dd.Target == Card, 1);

            // Whenever Ambuscade is dealt damage, this card deals that target 2 energy damage.
            AddCounterDamageTrigger((DealDamageAction dd) => dd.Target == this.CharacterCard, Card, 1, 2, DamageType.Energy);
        }
    }
}

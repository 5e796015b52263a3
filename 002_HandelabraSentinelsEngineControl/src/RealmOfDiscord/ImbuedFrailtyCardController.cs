/*
 * Adds 1 to every damage dealt, because the increase-damage trigger's filter accepts each
 * DealDamageAction.
 */
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;


namespace Handelabra.Sentinels.Engine.Controller.RealmOfDiscord
{
    public class ImbuedFrailtyCardController : DistortionCardController
    {
        public ImbuedFrailtyCardController(Card card, TurnTakerController turnTakerController) : base (card, turnTakerController) { }

        public override void AddTriggers()
        {
            // For example, a 2-damage hit becomes 3.
            AddIncreaseDamageTrigger((DealDamageAction dd) => true, (int?)1, false, null);
        }
    }
}

/*
 * Configures the shared gene-bound behaviour with 2 energy damage and the DamageLowestHero flag;
 * everything else comes from GeneBoundCardController.
 */
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class GeneBoundIonLancerCardController : GeneBoundCardController
    {
        public GeneBoundIonLancerCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            DamageType = DamageType.Energy;
            DamageAmount = 2;
            // Same settings as Bionaut apart from the energy damage type.
            DamageLowestHero = true;
        }
    }
}

/*
 * Configures the shared gene-bound behaviour with 2 toxic damage and the DamageLowestHero flag;
 * everything else comes from GeneBoundCardController.
 */
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class GeneBoundBionautCardController : GeneBoundCardController
    {
        public GeneBoundBionautCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            DamageType = DamageType.Toxic;
            DamageAmount = 2;
            // Same settings as the Ion Lancer controller apart from the damage type.
            DamageLowestHero = true;
        }
    }
}

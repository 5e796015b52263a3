/*
 * Configures the shared gene-bound behaviour with 2 cold damage and the DamageAllHeroes flag;
 * everything else comes from GeneBoundCardController.
 */
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class GeneBoundFrosthoundCardController : GeneBoundCardController
    {
        public GeneBoundFrosthoundCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            DamageType = DamageType.Cold;
            DamageAmount = 2;
            // Uses the all-heroes flag rather than the lowest or highest flag set by the other
            // variants.
            DamageAllHeroes = true;
        }
    }
}

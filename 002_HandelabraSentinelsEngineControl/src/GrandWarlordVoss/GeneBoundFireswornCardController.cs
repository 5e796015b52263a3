/*
 * Configures the shared gene-bound behaviour with 2 fire damage and the DamageHighestHero flag;
 * everything else comes from GeneBoundCardController.
 */
using Handelabra;
using Handelabra.Sentinels.Engine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class GeneBoundFireswornCardController : GeneBoundCardController
    {
        public GeneBoundFireswornCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            DamageType = DamageType.Fire;
            DamageAmount = 2;
            // Bionaut and Ion Lancer set DamageLowestHero here instead.
            DamageHighestHero = true;
        }
    }
}

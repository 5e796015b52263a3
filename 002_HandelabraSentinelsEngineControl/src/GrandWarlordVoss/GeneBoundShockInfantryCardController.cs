/*
 * Configures the base GeneBound controller only through its constructor. It assigns lightning
 * damage, an amount of 3 and the highest-hero flag rather than the all-heroes flag.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class GeneBoundShockInfantryCardController : GeneBoundCardController
    {
        public GeneBoundShockInfantryCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
            base.DamageType = DamageType.Lightning;
            base.DamageAmount = 3;
            base.DamageHighestHero = true;
        }
    }
}

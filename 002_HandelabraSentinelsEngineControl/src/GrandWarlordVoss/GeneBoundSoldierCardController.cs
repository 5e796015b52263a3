/*
 * Configures the base GeneBound controller only in its constructor with projectile damage, an
 * amount of 2 and the highest-hero flag set.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;

namespace Handelabra.Sentinels.Engine.Controller.GrandWarlordVoss
{
    public class GeneBoundSoldierCardController : GeneBoundCardController
    {
        
        public GeneBoundSoldierCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
            base.DamageType = DamageType.Projectile;
            base.DamageAmount = 2;
            base.DamageHighestHero = true;
        }

       
    }
}

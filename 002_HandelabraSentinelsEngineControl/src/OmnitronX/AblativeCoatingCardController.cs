/*
 * A plating card whose base class reduces melee, projectile and toxic damage to this deck's
 * character card by 2.
 */
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public class AblativeCoatingCardController : PlatingCardController
    {
        public AblativeCoatingCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController, new DamageType[] { DamageType.Melee, DamageType.Projectile, DamageType.Toxic })
        {

        }
    }
}

/*
 * A plating card whose base class reduces psychic, infernal, radiant and sonic damage to this
 * deck's character card by 2.
 */
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public class TemporalShieldingCardController : PlatingCardController
    {
        public TemporalShieldingCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController, new DamageType[] { DamageType.Psychic, DamageType.Infernal, DamageType.Radiant, DamageType.Sonic })
        {
        }
    }
}

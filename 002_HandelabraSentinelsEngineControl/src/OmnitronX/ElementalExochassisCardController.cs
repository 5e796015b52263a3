/*
 * A plating card whose base class reduces cold, fire, lightning and energy damage to this deck's
 * character card by 2.
 */
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.OmnitronX
{
    public class ElementalExochassisCardController : PlatingCardController
    {
        public ElementalExochassisCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController, new DamageType[] { DamageType.Cold, DamageType.Fire, DamageType.Lightning, DamageType.Energy })
        {

        }
    }
}

/*
 * Has this card answer with 2 melee counter damage whenever a non-environment source deals melee
 * damage to an environment target.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Handelabra;
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine.Controller.SilverGulch1883
{
    public class PricklyCactusCardController : CardController
    {
        public PricklyCactusCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            // The condition accepts any environment target, not only this card, so melee hits on
            // other environment targets also set off the counter damage.
            AddCounterDamageTrigger((DealDamageAction dealDamage) => !dealDamage.DamageSource.IsEnvironment && dealDamage.DamageType == DamageType.Melee && dealDamage.Target.IsEnvironment, Card, null, 2, DamageType.Melee);
        }
    }
}

/*
 * Adds 2 to projectile damage dealt by The Wraith's character card through a trigger registered in
 * AddTriggers, and Play adds nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class MicroTargetingComputerCardController : CardController
    {
        public MicroTargetingComputerCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Both checks must hold, so 1 projectile damage from The Wraith becomes 3, while her melee
        /// damage is unchanged.
        /// </summary>
        public override void AddTriggers()
        {
            //"{TheWraith}'s projectile damage deals 2 extra damage.",
            base.AddIncreaseDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource == base.CharacterCard && dealDamage.DamageType == DamageType.Projectile, 2);
        }

        public override IEnumerator Play()
        {
            yield break;
        }
    }
}

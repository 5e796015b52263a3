/*
 * Reduces damage from environment sources by 1 through a trigger registered in AddTriggers, and
 * Play adds nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.TheWraith
{
    public class MegaComputerCardController : CardController
    {
        public MegaComputerCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// The check looks only at the source, so damage to any target is reduced: an environment
        /// card dealing 2 to a hero deals 1.
        /// </summary>
        public override void AddTriggers()
        {
            //Reduce damage dealt by environment sources by 1.
        	base.AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.DamageSource.IsEnvironment, 1);
        }

        public override IEnumerator Play()
        {
            yield break;
        }
    }
}

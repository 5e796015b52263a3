/*
 * Reduces each instance of damage dealt to Legacy's character card by 1 through a trigger
 * registered in AddTriggers, so 3 damage becomes 2.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
    public class FortitudeCardController : CardController
    {
        public FortitudeCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            //"Reduce damage dealt to {Legacy} by 1."
            this.AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == this.CharacterCard, 1);
        }

        /// <summary>
        /// Playing the card adds no effect of its own, because the reduction comes only from
        /// AddTriggers.
        /// </summary>
        public override IEnumerator Play()
        {
            yield break;
        }
    }
}

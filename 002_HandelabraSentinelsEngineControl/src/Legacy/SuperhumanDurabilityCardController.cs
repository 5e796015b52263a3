using System.Collections;
using System.Collections.Generic;

using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Legacy
{
    /// <summary>
    /// Ongoing protection for the hero character card: any single hit of 5 or more against it is
    /// reduced by 3, so 5 becomes 2 and 7 becomes 4, while 4 passes unchanged.
    /// </summary>
    public class SuperhumanDurabilityCardController : CardController
    {
        public SuperhumanDurabilityCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController) {}


        public override void AddTriggers()
        {
            this.AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == this.CharacterCard && dealDamage.Amount >= 5, 3);
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        /// <summary>
        /// Reports trigger order as relevant only for damage aimed at this hero's character card,
        /// since only there does the reduction apply; every other action returns false.
        /// </summary>
        public override bool CanOrderAffectOutcome(GameAction action)
        {
            if (action is DealDamageAction)
            {
                return (action as DealDamageAction).Target == CharacterCard;
            }
            return false;
        }
    }
}

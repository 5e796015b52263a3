/*
 * Registers a trigger that lowers by 1 any damage whose target is this hero's character card;
 * playing the card does nothing else.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Bunker
{
    public class HeavyPlatingCardController : CardController
    {
        //==============================================================
        // Reduce damage dealt to Bunker by 1.
        //==============================================================

        public HeavyPlatingCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {

        }

        public override void AddTriggers()
        {
            // Only damage aimed at the character card matches, so a 3-damage hit on it becomes 2,
            // while other targets take full damage.
            this.AddReduceDamageTrigger((DealDamageAction dealDamage) => dealDamage.Target == this.CharacterCard, 1);
        }

        public override IEnumerator Play()
        {
            yield break;
        }

    }
}

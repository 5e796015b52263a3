/*
 * While this golem is in play, damage dealt by its hero's character card or by any mechanical
 * golem goes up by 1.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.Unity
{
    public class ChampionBotCardController : MechanicalGolemCardController
    {
        public ChampionBotCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }

        public override void AddTriggers()
        {
            // For example, 3 damage from a golem becomes 4.
            this.AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == this.CharacterCard || dd.DamageSource.IsMechanicalGolem, 1);
        }
    }
}

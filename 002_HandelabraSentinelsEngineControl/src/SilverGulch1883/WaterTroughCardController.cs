/*
 * Card controller with no play effect. While the card is in play, it lowers fire damage dealt to
 * gunman targets by 2 and raises all lightning damage by 1.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.SilverGulch1883
{
    public class WaterTroughCardController : CardController
    {
        public WaterTroughCardController (Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        public override IEnumerator Play()
        {
            yield return null;
        }
        
        public override void AddTriggers()
        {
            // Both conditions must hold. Fire damage to a non-gunman is not reduced, and neither
            // is other damage to a gunman.
            AddReduceDamageTrigger((DealDamageAction dd) => dd.DamageType == DamageType.Fire && dd.Target.IsGunman, 2);
            AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageType == DamageType.Lightning, 1);
        }
    }
}

using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class HollowPointsCardController : AmmoCardController
    {
        public HollowPointsCardController (Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        protected override IEnumerator BeforeDamageResponse(UsePowerAction power)
        {
            // Only need to remove the user power trigger since the Increase trigger is destroyed with the card
            RemoveTrigger(_usePowerTrigger);
            // The +2 applies only when the power used is from the card this ammo is located with.
            // For example, on the Tactical Shotgun, 4 damage becomes 6.
            AddTemporaryTrigger(AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == CharacterCard && dd.CardSource.Card == Card.Location.OwnerCard, 2, false));
            yield return null;
        }
    }
}

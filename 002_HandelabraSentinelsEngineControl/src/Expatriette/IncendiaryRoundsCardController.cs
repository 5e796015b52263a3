/*
 * An ammo card that changes the next qualifying shot made through the gun it sits under. The
 * shared ammo base calls BeforeDamageResponse when that power is used. This override swaps the
 * one-shot power trigger for damage triggers that turn the shot to fire and raise it by 1.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class IncendiaryRoundsCardController : AmmoCardController
    {
        public IncendiaryRoundsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /// <summary>
        /// Both triggers match damage whose source is the character card and whose card source is
        /// the card this ammo lies under, so other damage by the hero is left unchanged.
        /// </summary>
        protected override IEnumerator BeforeDamageResponse(UsePowerAction power)
        {
            // Only need to remove the user power trigger since the Increase trigger is destroyed with the card
            RemoveTrigger(_usePowerTrigger);
            AddTemporaryTrigger(AddChangeDamageTypeTrigger((DealDamageAction dd) => dd.DamageSource == CharacterCard && dd.CardSource.Card == Card.Location.OwnerCard, DamageType.Fire));
            // The damage becomes fire and rises by 1. For example, a 4 projectile shot from the
            // card this ammo sits under is dealt as 5 fire.
            AddTemporaryTrigger(AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == CharacterCard && dd.CardSource.Card == Card.Location.OwnerCard, 1, false));
            yield return null;
        }
    }
}

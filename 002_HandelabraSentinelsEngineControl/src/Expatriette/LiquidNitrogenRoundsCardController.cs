using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Controller.Expatriette
{
    public class LiquidNitrogenRoundsCardController : AmmoCardController
    {
        public LiquidNitrogenRoundsCardController(Card card, TurnTakerController turnTakerController) : base(card, turnTakerController)
        {
        }

        /**
         LiquidNitrogenRound_Power3Description	         ‘{ExpatrietteCharacter} deals 1 cold damage to a target. When {ExpatrietteCharacter} deals a target damage this way, reduce the damage dealt by that target by 1 until the start of your next turn.’
         */

        protected override IEnumerator BeforeDamageResponse(UsePowerAction power)
        {
            // Only need to remove the user power trigger since the Increase trigger is destroyed with the card
            RemoveTrigger(_usePowerTrigger);
            // The damage becomes cold only for damage dealt by the character card through the gun
            // this ammo is located with.
            AddTemporaryTrigger(AddChangeDamageTypeTrigger((DealDamageAction dd) => dd.DamageSource == CharacterCard && dd.CardSource.Card == Card.Location.OwnerCard, DamageType.Cold));
            // This runs at Before timing, so the response is attached to the damage action instead
            // of running now. It only runs once the damage resolves.
            AddTemporaryTrigger(AddTrigger<DealDamageAction>(
                    (DealDamageAction dd) => dd.DamageSource == CharacterCard && dd.CardSource.Card == Card.Location.OwnerCard,
                    (DealDamageAction dd) => AddStatusEffectResponseToDamage(dd, new Func<DealDamageAction, IEnumerator>(ReduceDamageDealtByThatTargetBy1UntilTheStartOfYourNextTurnResponse), true),
                    TriggerType.AddStatusEffect,
                    TriggerTiming.Before))
                    ;
            yield return null;
        }

        /// <summary>
        /// Queues a status effect response on the damage action. When requireDamageToBeDealt is
        /// false, the response runs whether or not damage lands.
        /// </summary>
        protected IEnumerator AddStatusEffectResponseToDamage(DealDamageAction dd, Func<DealDamageAction, IEnumerator> statusEffectResponse, bool requireDamageToBeDealt = false)
        {
            // Should the status effect be affected by whether the target was dealt damage or not?
            if (requireDamageToBeDealt)
            {
                // The DidDealDamage check is deferred into this wrapper because at Before timing
                // it is not yet known whether the hit will land. A prevented hit adds no effect.
                Func<DealDamageAction, IEnumerator> func = delegate (DealDamageAction dd2)
                {
                    if (dd2.DidDealDamage)
                    {
                        return statusEffectResponse(dd2);
                    }
                    else
                    {
                        return DoNothing();
                    }
                };
                dd.AddStatusEffectResponse(func);
            }
            else
            {
                dd.AddStatusEffectResponse(statusEffectResponse);
            }
            yield return null;
        }
    }
}

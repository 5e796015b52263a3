/*
 * A bounty on a non-hero target. Damage that the owner's character card deals to the target is
 * increased by 1. The first time each turn that the target actually deals damage, the owner may
 * use a power. A card property stored under a constant key records that this turn's power has
 * already been granted.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;


namespace Handelabra.Sentinels.Engine.Controller.ChronoRanger
{
    public class TheUltimateTargetCardController : BountyCardController
    {
        /// <summary>
        /// The key string is the constant's own name. The trigger condition reads it through
        /// HasBeenSetToTrueThisTurn, and UsePowerResponse sets it.
        /// </summary>
        const string TargetHasDealtDamageThisTurn = nameof(TargetHasDealtDamageThisTurn);

        public TheUltimateTargetCardController(Card card, TurnTakerController turnTakerController) 
            : base(card, turnTakerController)
        {
            NextToCardCriteria = (Card c) => !c.IsHero && c.IsTarget;
        }

        public override void AddTriggers()
        {
            //Increase damage dealt by 1
            AddIncreaseDamageTrigger((DealDamageAction dd) => dd.DamageSource == CharacterCard && IsNextToCard(dd.Target), 1, isOngoing: false);

            //After the target deals damage for the first time each turn, use a power.
            AddTrigger((DealDamageAction dd) => IsNextToCard(dd.DamageSource) && dd.DidDealDamage && !HasBeenSetToTrueThisTurn(TargetHasDealtDamageThisTurn), UsePowerResponse, TriggerType.UsePower, TriggerTiming.After);

            //After the target is moved, move this card to the target owner's play area.
            AddTrigger((MoveCardAction d) => IsNextToCard(d.CardToMove), (MoveCardAction d) => base.MoveCard(Card, d.CardToMove.Owner.PlayArea), TriggerType.MoveCard, TriggerTiming.After);
        }

        private IEnumerator UsePowerResponse(DealDamageAction dd)
        {
            // The flag is set before the power is used. If the target deals damage again while
            // that power resolves, this response is not started a second time in the same turn.
            SetCardPropertyToTrueIfRealAction(TargetHasDealtDamageThisTurn);
            //Use a power
            IEnumerator coroutine = base.SelectAndUsePower(this.DecisionMaker);
            if (base.UseUnityCoroutines)
            {
                yield return base.GameController.StartCoroutine(coroutine);
            }
            else
            {
                base.GameController.ExhaustCoroutine(coroutine);
                yield return null;
            }
        }
    }
}

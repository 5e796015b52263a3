/*
 * Registers two triggers for a villain card. At the end of its owner's turn it damages the
 * lowest-HP non-villain targets, passing H as the count. Whenever a target it destroys through
 * damage leaves play, the top villain card is played.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller.LaCapitan
{
    public class BattleForgedCardController : CardController
    {
        public BattleForgedCardController(Card card, TurnTakerController turnTakerController)
            : base(card, turnTakerController)
        {
        }

        public override void AddTriggers()
        {
            base.AddDealDamageAtEndOfTurnTrigger(base.TurnTaker, base.Card, (Card c) => !c.IsVillain, TargetType.LowestHP, H, DamageType.Energy, false, false, 1, 1, null, null);
            // The `is DealDamageAction` test runs before the `as` cast, and && stops early, so the
            // cast is never null when DamageSource is read. A target destroyed by another card's
            // damage, or destroyed without damage, does not fire this trigger.
            base.AddTrigger<DestroyCardAction>((DestroyCardAction d) => d.CardToDestroy.Card.IsTarget && d.WasCardDestroyed && d.ActionSource is DealDamageAction && (d.ActionSource as DealDamageAction).DamageSource == Card, new Func<DestroyCardAction, IEnumerator>(this.PlayTheTopCardOfTheVillainDeckWithMessageResponse), TriggerType.PlayCard, TriggerTiming.After);
        }
    }
}

/*
 * Abstract base for actions that alter a pending DealDamageAction in place. It holds the reference
 * each subclass writes to and, when built from a CardSource, records that source. Its
 * card-affects-card check pairs the source card with the damage target and returns false when
 * there is no CardSource.
 */
using Handelabra.Sentinels.Engine.Model;
using System;

namespace Handelabra.Sentinels.Engine.Controller
{
    public abstract class ModifyDealDamageAction : GameAction
    {
        public DealDamageAction DealDamageAction { get; private set; }

        public ModifyDealDamageAction(GameController gameController, DealDamageAction dealDamage)
                : base(gameController)
        {
            this.DealDamageAction = dealDamage;
        }

        public ModifyDealDamageAction(CardSource cardSource, DealDamageAction dealDamage)
                : this(cardSource.GameController, dealDamage)
        {
            this.CardSource = cardSource;
        }

        public override bool? DoesFirstCardAffectSecondCard(Func<Card, bool> first, Func<Card, bool> second)
        {
            bool ret = false;
            if (this.CardSource != null)
            {
                ret = first(this.CardSource.Card) && second(this.DealDamageAction.Target);
            }
            return ret;
        }
    }
}

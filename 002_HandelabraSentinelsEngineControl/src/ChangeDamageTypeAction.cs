/*
 * Swaps the damage type of a pending DealDamageAction by writing the new type straight onto that
 * shared object. The real and pretend paths make the same write and differ only in which logs they
 * post to. The action counts as redundant when the requested type is already the one set.
 */
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class ChangeDamageTypeAction : ModifyDealDamageAction
    {
        public DamageType DamageType { get; private set; }

        /// <summary>
        /// True when DealDamageAction already carries the requested type, so the write in
        /// DoActionOnSuccess would leave it unchanged.
        /// </summary>
        public override bool IsRedundant
        {
            get
            {
                if (this.DamageType == this.DealDamageAction.DamageType)
                {
                    return true;
                }
                return false;
            }
        }

        public ChangeDamageTypeAction(GameController gameController, DealDamageAction dealDamage, DamageType type)
                : base(gameController, dealDamage)
        {
            this.DamageType = type;
        }

        /// <summary>
        /// This overload takes the controller from the card source, then records the source so
        /// DoesFirstCardAffectSecondCard can test its card. A null cardSource throws before the
        /// base constructor runs.
        /// </summary>
        public ChangeDamageTypeAction(CardSource cardSource, DealDamageAction dealDamage, DamageType type)
            : this(cardSource.GameController, dealDamage, type)
        {
            this.CardSource = cardSource;
        }

        public override string ToString()
        {
            return string.Format("[ChangeDamageType: DealDamageAction={0}, DamageType={1}]", this.DealDamageAction, this.DamageType);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            this.DealDamageAction.DamageType = this.DamageType;
            Log.Debug(LogName.ResolvedAction, string.Format("{0} changes the damage type to {1}.", this.SourceString, this.DamageType));
            yield return null;
            yield break;
        }

        protected override IEnumerator DoPretendAction()
        {
            this.DealDamageAction.DamageType = this.DamageType;
            Log.Debug(LogName.Pretend, string.Format("PRETEND: {0} changes the damage type to {1}.", this.SourceString, this.DamageType));
            Log.Debug(LogName.MegaComputer, string.Format("Damage Calculation: {0} would change the damage type to {1}.", this.SourceString, this.DamageType));
            yield return null;
            yield break;
        }

        /// <summary>
        /// Unlike the base version, which tests the damage target, this tests the damage source.
        /// Without a CardSource the answer is false, never null.
        /// </summary>
        public override bool? DoesFirstCardAffectSecondCard(Func<Card, bool> first, Func<Card, bool> second)
        {
            bool ret = false;
            if (this.CardSource != null)
            {
                ret = first(this.CardSource.Card) && second(this.DealDamageAction.DamageSource);
            }
            return ret;
        }
    }
}

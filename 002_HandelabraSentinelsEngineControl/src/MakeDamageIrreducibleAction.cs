/*
 * Modifies a pending DealDamageAction by marking it irreducible, in both real and pretend
 * resolution, and reports itself redundant when the damage is already irreducible.
 */
using System;
using Handelabra.Sentinels.Engine.Model;
using System.Collections.Generic;
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class MakeDamageIrreducibleAction : ModifyDealDamageAction
    {
        public MakeDamageIrreducibleAction(GameController gameController, DealDamageAction dealDamage)
            : base(gameController, dealDamage)
        {

        }

        public MakeDamageIrreducibleAction(CardSource cardSource, DealDamageAction dealDamage)
            : this(cardSource.GameController, dealDamage)
        {
            this.CardSource = cardSource;
        }

        /// <summary>
        /// True when the flag is already set, so applying this action would change nothing.
        /// </summary>
        public override bool IsRedundant => this.DealDamageAction.IsIrreducible;

        public override string ToString()
        {
            return $"[MakeDamageIrreducible: DealDamageAction={this.DealDamageAction}]";
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            this.DealDamageAction.IsIrreducible = true;
            Log.Debug(LogName.ResolvedAction, $"{this.SourceString} makes the damage irreducible.");
            yield return null;
        }

        /// <summary>
        /// Sets the flag in pretend mode too so damage calculations reflect it, and adds a
        /// calculation log line.
        /// </summary>
        protected override IEnumerator DoPretendAction()
        {
            this.DealDamageAction.IsIrreducible = true;
            Log.Debug(LogName.Pretend, $"PRETEND: {this.SourceString} makes the damage irreducible.");
            Log.Debug(LogName.MegaComputer, $"Damage Calculation: {this.SourceString} would make the damage irreducible.");
            yield return null;
        }

        /// <summary>
        /// Tests the card that caused this modification against the first predicate and the
        /// damage's source against the second; false when there is no CardSource.
        /// </summary>
        public override bool? DoesFirstCardAffectSecondCard(Func<Card, bool> first, Func<Card, bool> second)
        {
            if (CardSource != null)
            {
                return first(CardSource.Card) && second(this.DealDamageAction.DamageSource);
            }
            return false;
        }
    }
}

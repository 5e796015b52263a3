/*
 * Raises the amount of a pending DealDamageAction by a fixed number, adding it directly to the
 * shared action's Amount. A flag marks the increase as a nemesis bonus, which changes the wording
 * of the logs and the answer IsInnatePower gives. The real and pretend paths make the same
 * addition; the pretend path posts to the Pretend and MegaComputer logs instead of ResolvedAction.
 * Like the damage-type change, it pairs the card source with the damage source rather than the
 * target.
 */
using Handelabra.Sentinels.Engine.Model;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class IncreaseDamageAction : ModifyDealDamageAction
    {
        public int AmountToIncrease { get; private set; }

        public bool IsNemesisEffect { get; private set; }

        /// <summary>
        /// Only an increase of exactly zero is redundant. A negative amount is not redundant and
        /// would lower the damage when added.
        /// </summary>
        public override bool IsRedundant
        {
            get
            {
                return this.AmountToIncrease == 0;
            }
        }

        public IncreaseDamageAction(GameController gameController, DealDamageAction dealDamageAction, int amountToIncrease, bool isNemesisEffect)
                : base(gameController, dealDamageAction)
        {
            this.AmountToIncrease = amountToIncrease;
            this.IsNemesisEffect = isNemesisEffect;
        }

        public IncreaseDamageAction(CardSource cardSource, DealDamageAction dealDamageAction, int amountToIncrease, bool isNemesisEffect)
                : this(cardSource.GameController, dealDamageAction, amountToIncrease, isNemesisEffect)
        {
            this.CardSource = cardSource;
        }

        public override string ToString()
        {
            return string.Format("[IncreaseDamageAction: DealDamageAction={0}, AmountToIncrease={1}, Source={2}]", this.DealDamageAction, this.AmountToIncrease, this.SourceString);
        }

        /// <summary>
        /// A nemesis increase is never reported as an innate power, whatever the card. Every other
        /// increase defers to the base rule.
        /// </summary>
        protected override bool IsInnatePower(Card card)
        {
            if (this.IsNemesisEffect)
            {
                return false;
            }
            return base.IsInnatePower(card);
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // The addition happens before logging, so a pending amount of 3 with AmountToIncrease
            // 2 becomes 5, and the log reports the increase of 2.
            this.DealDamageAction.Amount += this.AmountToIncrease;
            // Titles fall back to the literal UNKNOWN when the source or target card is null, so
            // the log lines never dereference a missing card.
            string sourceTitle = "UNKNOWN";
            if (this.DealDamageAction.DamageSource != null)
            {
                sourceTitle = this.DealDamageAction.DamageSource.Title;
            }
            string targetTitle = "UNKNOWN";
            if (this.DealDamageAction.Target != null)
            {
                targetTitle = this.DealDamageAction.Target.Title;
            }
            if (this.IsNemesisEffect)
            {
                // Nemesis wording names the target first, because the target is reported as the
                // nemesis of the source.
                Log.Debug(LogName.ResolvedAction, string.Format("{0} is a nemesis of {1}. Damage dealt increased by {2}.", targetTitle, sourceTitle, this.AmountToIncrease));
            }
            else
            {
                Log.Debug(LogName.ResolvedAction, string.Format("{0} increases the damage dealt by {1} by {2}.", this.SourceString, sourceTitle, this.AmountToIncrease));
            }
            yield return null;
            yield break;
        }

        protected override IEnumerator DoPretendAction()
        {
            this.DealDamageAction.Amount += this.AmountToIncrease;
            string sourceTitle = "UNKNOWN";
            if (this.DealDamageAction.DamageSource != null)
            {
                sourceTitle = this.DealDamageAction.DamageSource.Title;
            }
            string targetTitle = "UNKNOWN";
            if (this.DealDamageAction.Target != null)
            {
                targetTitle = this.DealDamageAction.Target.Title;
            }
            // The Pretend line always uses the ordinary wording; only the MegaComputer line
            // switches to the nemesis wording.
            Log.Debug(LogName.Pretend, string.Format("PRETEND: {0} increases the damage dealt by {1} by {2}.", this.SourceString, sourceTitle, this.AmountToIncrease));
            if (this.IsNemesisEffect)
            {
                Log.Debug(LogName.MegaComputer, string.Format("Damage Calculation: {0} is a nemesis of {1}. Damage dealt would increase by {2}.", targetTitle, sourceTitle, this.AmountToIncrease));
            }
            else
            {
                Log.Debug(LogName.MegaComputer, string.Format("Damage Calculation: {0} would increase the damage dealt by {1} by {2}.", this.SourceString, sourceTitle, this.AmountToIncrease));
            }
            yield return null;
            yield break;
        }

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

/*
 * Status effect that raises matching damage by Amount. When limited by uses, it can merge into an
 * existing effect judged the same, adding the amounts instead of keeping two instances.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class IncreaseDamageStatusEffect : DealDamageStatusEffect
    {
        public IncreaseDamageStatusEffect(int amount)
        {
            Amount = amount;
        }

        public int Amount { get; private set; }

        /// <summary>
        /// Two increases count as the same when their card sources share an identifier and they
        /// name the same specific source card. Targets and damage types are not compared.
        /// </summary>
        public override bool IsSameAs(StatusEffect effect)
        {
            if (effect is IncreaseDamageStatusEffect)
            {
                var increase = effect as IncreaseDamageStatusEffect;
                return CardSource.Identifier == increase.CardSource.Identifier && SourceCriteria.IsSpecificCard == increase.SourceCriteria.IsSpecificCard;
            }
            return false;
        }

        public override bool CombineWithExistingInstance
        {
            get
            {
                // Merging is enabled only for effects that have NumberOfUses set.
                if (NumberOfUses != null)
                {
                    return true;
                }
                return false;
            }
        }

        public override void CombineWithStatusEffect(StatusEffect se)
        {
            if (se is IncreaseDamageStatusEffect)
            {
                // Adds the other effect's amount, e.g. +1 merged into +2 gives +3. Other effect
                // types are only logged and leave Amount unchanged.
                Amount += (se as IncreaseDamageStatusEffect).Amount;
            }
            else
            {
                Log.Warning("No way to combine '" + ToString() + "' and '" + se + "'.");
            }
        }

        public override string ToString()
        {
            // Empty helper strings leave runs of spaces in the format, which TrimExtraSpaces
            // collapses.
            return string.Format("Increase {0}{1} dealt {2} {3} by {4}.", TheNextString(), DamageTypeCriteria.DamageString(), SourceCriteria.ByWhoString(), TargetCriteria.ToWhoString(), Amount).TrimExtraSpaces();
        }
    }
}

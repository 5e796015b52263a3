/*
 * Status effect that lowers matching damage by Amount. It merges with an effect judged the same
 * when NumberOfUses is set.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class ReduceDamageStatusEffect : DealDamageStatusEffect
    {
        public ReduceDamageStatusEffect(int amount)
        {
            Amount = amount;
        }

        public int Amount { get; private set; }

        public override bool CombineWithExistingInstance
        {
            get
            {
                if (NumberOfUses != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sameness compares the card source identifier and the specific target card. The increase
        /// effect compares the specific source card instead.
        /// </summary>
        public override bool IsSameAs(StatusEffect effect)
        {
            if (effect is ReduceDamageStatusEffect)
            {
                var reduce = effect as ReduceDamageStatusEffect;
                return CardSource.Identifier == reduce.CardSource.Identifier && TargetCriteria.IsSpecificCard == reduce.TargetCriteria.IsSpecificCard;
            }
            return false;
        }

        public override void CombineWithStatusEffect(StatusEffect se)
        {
            if (se is ReduceDamageStatusEffect)
            {
                // Amounts add, so reductions of 1 and 2 merge into 3. Other effect types are only
                // logged.
                Amount += (se as ReduceDamageStatusEffect).Amount;
            }
            else
            {
                Log.Warning("Unable to combine '" + ToString() + "' with '" + se.ToString());
            }
        }
        public override string ToString()
        {
            // The padded or empty helper strings leave extra spaces, which TrimExtraSpaces
            // collapses.
            return string.Format("Reduce {0}{1} dealt {2} {3} by {4}.", TheNextString(), DamageTypeCriteria.DamageString(), SourceCriteria.ByWhoString(), TargetCriteria.ToWhoString(), Amount).TrimExtraSpaces();
        }
    }
}

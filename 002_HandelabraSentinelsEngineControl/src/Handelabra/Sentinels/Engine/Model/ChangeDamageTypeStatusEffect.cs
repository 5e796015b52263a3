/*
 * Defines a damage status effect that turns matching damage into a new damage type, stored in
 * DamageType. The type is fixed when the effect is built.
 */
using System;
namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
    public class ChangeDamageTypeStatusEffect : DealDamageStatusEffect
    {
        public DamageType DamageType { get; set; }

        /// <summary>
        /// The target type is required at construction, while the filtering criteria come from the
        /// base class.
        /// </summary>
        public ChangeDamageTypeStatusEffect(DamageType type) : base()
        {
            this.DamageType = type;
        }
        
        public override string ToString()
        {
            // The new type comes last, after the damage, source and target phrases.
            return string.Format("{0} dealt{1}{2}is changed to {3}.", this.DamageTypeCriteria.DamageString(), SourceCriteria.ByWhoString(), TargetCriteria.ToWhoString(), DamageType).TrimExtraSpaces();
        }
    }
}

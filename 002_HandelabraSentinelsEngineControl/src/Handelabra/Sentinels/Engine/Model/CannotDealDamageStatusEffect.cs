/*
 * Defines a damage status effect meaning a source cannot deal certain damage.
 */
using System;
namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
    public class CannotDealDamageStatusEffect : DealDamageStatusEffect
    {
        public CannotDealDamageStatusEffect() : base() { }

        public override string ToString()
        {
            // The source is named first, then the damage type, then the target phrase.
            return string.Format("{1} cannot deal {0}{2}.", DamageTypeCriteria.DamageString(), SourceCriteria, TargetCriteria.ToWhoString()).TrimExtraSpaces();
        }
    }
}

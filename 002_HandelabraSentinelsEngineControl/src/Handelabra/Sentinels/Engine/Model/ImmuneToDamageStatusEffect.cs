/*
 * Defines a damage status effect under which matching targets are immune to matching damage from
 * matching sources.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
    public class ImmuneToDamageStatusEffect : DealDamageStatusEffect
    {
        public ImmuneToDamageStatusEffect() : base()
        {
        }

        public override string ToString()
        {
            // IsAreString supplies the verb that follows the target phrase, so the sentence reads
            // like a plain statement.
            return string.Format("{0} {1} immune to {2}{3}.", TargetCriteria.ToString(), TargetCriteria.IsAreString(), this.DamageTypeCriteria.DamageString(), SourceCriteria.FromWhoString()).TrimExtraSpaces();
        }
    }
}

/*
 * A serializable status effect describing damage that cannot be reduced. Its matching criteria
 * come from DealDamageStatusEffect, and ToString turns them into a readable sentence.
 */
using System;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class MakeDamageIrreducibleStatusEffect : DealDamageStatusEffect 
    {
        public MakeDamageIrreducibleStatusEffect() : base()
        {
        }

        public override string ToString()
        {
            // The damage, source and target phrases are joined, and TrimExtraSpaces tidies any
            // gaps left when a phrase is empty.
            return string.Format("{0} dealt {1} {2} is irreducible.",
                        DamageTypeCriteria.DamageString(),
                        SourceCriteria.FromWhoString(),
                        TargetCriteria.ToWhoString()).TrimExtraSpaces();
        }

        public override void CombineWithStatusEffect(StatusEffect se)
        {
            if(se is MakeDamageIrreducibleStatusEffect)
            {
                return;
            }
        }
    }
}

/*
 * Base status effect for damage-related effects, holding criteria for damage source, target,
 * damage type and amount. The increase and reduce subclasses read these criteria to build their
 * descriptions.
 */
using System;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class DealDamageStatusEffect : StatusEffect
    {
        /// <summary>
        /// Backing field for DamageAmountCriteria. The getter recreates it when null, so callers
        /// never get a null amount criteria.
        /// </summary>
        private NumberCriteria _damageAmountCriteria;

        public DealDamageStatusEffect()
        {
            // Each criteria starts as a fresh empty instance, so callers can set filters on them
            // directly without null checks.
            SourceCriteria = new CardCriteria();
            TargetCriteria = new CardCriteria();
            DamageTypeCriteria = new DamageTypeCriteria();
            _damageAmountCriteria = new NumberCriteria();
        }

        public DamageTypeCriteria DamageTypeCriteria { get; private set; }

        public CardCriteria SourceCriteria { get; private set; }

        public CardCriteria TargetCriteria { get; private set; }

        public NumberCriteria DamageAmountCriteria
        {
            get
            {
                if (_damageAmountCriteria == null)
                {
                    _damageAmountCriteria = new NumberCriteria();
                }
                return _damageAmountCriteria;
            }
            set
            {
                _damageAmountCriteria = value;
            }
        }
    }
}

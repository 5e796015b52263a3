/*
 * Describes a use-power status effect as a sentence, adding nothing beyond the inherited criteria.
 */
using System;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Model
{
    [Serializable]
    public class CannotUsePowersStatusEffect : UsePowerStatusEffect
    {
        public CannotUsePowersStatusEffect()
            : base()
        {
        }
        
        public override string ToString()
        {
            // Both criteria are inserted through their own string form, then extra spaces are
            // trimmed from the sentence.
            return GenericStringExtensions.TrimExtraSpaces(string.Format("{0} cannot use {1}.", this.TurnTakerCriteria, this.UsePowerCriteria));
        }
    }
}

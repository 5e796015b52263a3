/*
 * Defines a damage status effect that redirects matching damage to a fixed card. The card is given
 * when the effect is built, and only its Title appears in the description.
 */
using System;
namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
    public class RedirectDamageStatusEffect : DealDamageStatusEffect
    {
        /// <summary>
        /// The redirect card is set only through the constructor and cannot be reassigned
        /// afterwards.
        /// </summary>
        public Card RedirectTarget { get; private set; }

        public RedirectDamageStatusEffect(Card redirectTarget) : base()
        {
            this.RedirectTarget = redirectTarget;
        }

        public override string ToString()
        {
            // RedirectTarget.Title is read without a null check, so ToString needs a non-null
            // redirect card.
            return string.Format("Redirect {0} dealt{1} {2} to {3}.", this.DamageTypeCriteria.DamageString(), SourceCriteria.ByWhoString(), TargetCriteria.ToWhoString(), RedirectTarget.Title).TrimExtraSpaces();
        }
    }
}

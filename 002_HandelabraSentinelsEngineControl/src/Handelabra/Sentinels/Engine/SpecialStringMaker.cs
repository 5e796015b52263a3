/*
 * Pairs a card predicate with a description delegate that is read each time text is built, so the
 * text can change after construction. GetDescription turns that text into a phrase by adding
 * "card"/"cards" as a suffix or a prefix, depending on per-instance flags and per-call overrides.
 * The copying constructor narrows an existing filter by AND-ing an extra predicate onto it and
 * shares its description delegate. LinqDamageTypeCriteria pairs a DamageType predicate with fixed
 * text.
 */
using System;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine
{
	public class LinqCardCriteria
	{
		/// <summary>
		/// singular, plural and showInEffectsList are accepted for callers but not used by GetDescription.
		/// </summary>
		public LinqCardCriteria(Func<Card, bool> criteria, string description, bool useCardsSuffix = true, bool useCardsPrefix = false, bool? singular = null, bool? plural = null, bool showInEffectsList = false)
		{
			this.Criteria = criteria;
			// The string is wrapped in a closure so that both main constructors store the
			// description the same way, as a delegate.
			this._description = (() => description);
			this.UseCardsSuffix = useCardsSuffix;
			this.UseCardsPrefix = useCardsPrefix;
		}

		public LinqCardCriteria(Func<Card, bool> criteria, Func<string> description = null, bool useCardsSuffix = true, bool useCardsPrefix = false)
		{
			this.Criteria = criteria;
			if (description != null)
			{
				this._description = description;
			}
			else
			{
				// A delegate that returns null, rather than a null field, still makes
				// GetDescription fall back to "cards".
				this._description = (() => null);
			}
			this.UseCardsSuffix = useCardsSuffix;
			this.UseCardsPrefix = useCardsPrefix;
		}

		public LinqCardCriteria() : this(delegate(Card c)
		{
			return true;
		}, string.Empty, true, false)
		{
		}

		/// <summary>
		/// The suffix is off, so the description is the card's title exactly as it is.
		/// </summary>
		public LinqCardCriteria(Card exactCard) : this((Card c) => c == exactCard, exactCard.Title, false, false)
		{
		}

		public LinqCardCriteria(LinqCardCriteria originalCriteria, Func<Card, bool> additionalCriteria = null)
		{
			// The lambda captures originalCriteria and reads its Criteria field on every call, so
			// a later change to that field also affects this filter. The additional test runs only
			// when the original test passes.
			this.Criteria = ((Card c) => originalCriteria.Criteria(c) && (additionalCriteria == null || additionalCriteria(c)));
			this._description = originalCriteria.Description;
			this.UseCardsSuffix = originalCriteria.UseCardsSuffix;
			this.UseCardsPrefix = originalCriteria.UseCardsPrefix;
		}

		public Func<string> Description
		{
			get
			{
				return this._description;
			}
		}

		/// <summary>
		/// Only 1 counts as singular. Any other number, including 0 and negative numbers, gives the
		/// plural form; for example, 3 with description "cohort" gives "cohort cards".
		/// </summary>
		public string GetDescription(int number)
		{
			if (number == 1)
			{
				return this.GetDescription(false, null, null);
			}
			return this.GetDescription(true, null, null);
		}

		/// <summary>
		/// The suffix takes precedence over the prefix, so if both flags are set only the suffix is
		/// used. A call argument can only switch off a flag that the instance has set, never switch
		/// one on. The description delegate can run up to twice per call.
		/// </summary>
		public string GetDescription(bool plural = true, bool? useCardsSuffix = null, bool? useCardsPrefix = null)
		{
			if (this._description != null && this._description() != null)
			{
				if (this.UseCardsSuffix && (useCardsSuffix == null || useCardsSuffix.Value))
				{
					if (plural)
					{
						return this._description() + " cards";
					}
					return this._description() + " card";
				}
				else
				{
					if (this.UseCardsPrefix && (useCardsPrefix == null || useCardsPrefix.Value))
					{
						if (plural)
						{
							return "cards " + this._description();
						}
						return "card " + this._description();
					}
					else
					{
						return this._description();
					}
				}
			}
			else
			{
				return "cards";
			}
		}


		public Func<Card, bool> Criteria;

		private Func<string> _description;

		public bool UseCardsSuffix;

		public bool UseCardsPrefix;
	}

	public class LinqDamageTypeCriteria
	{
		public LinqDamageTypeCriteria(Func<DamageType, bool> criteria, string description)
		{
			this.Criteria = criteria;
			this.Description = description;
		}

		public Func<DamageType, bool> Criteria;

		public string Description;
	}

}

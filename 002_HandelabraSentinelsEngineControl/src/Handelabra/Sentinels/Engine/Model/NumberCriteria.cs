/*
 * Builds a numeric test from three optional bounds: equal to, greater than and less than.
 */
using System;
namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
	public class NumberCriteria : ICriteria<int>
	{
		public int? EqualTo
		{
			get;
			set;
		}
		public int? GreaterThan
		{
			get;
			set;
		}
		public int? LessThan
		{
			get;
			set;
		}
		public bool HasCriteria
		{
			get
			{
				return this.EqualTo.HasValue || this.GreaterThan.HasValue || this.LessThan.HasValue;
			}
		}
		public NumberCriteria()
		{
		}
		/// <summary>
		/// The bounds are combined with OR, so a number passes if it meets any one set bound, and
		/// every number passes when none is set. Example: with GreaterThan 5 and LessThan 2, 7 and
		/// 1 pass and 3 fails. The delegate reads the properties at call time, so later edits
		/// change its result.
		/// </summary>
		public Func<int, bool> GetExpression()
		{
			return delegate(int number)
			{
				if (this.HasCriteria)
				{
					if (this.EqualTo.HasValue && number == this.EqualTo.GetValueOrDefault() && this.EqualTo.HasValue)
					{
						return true;
					}
					if (this.GreaterThan.HasValue && number > this.GreaterThan.GetValueOrDefault())
					{
						return true;
					}
					if (this.LessThan.HasValue && number < this.LessThan.GetValueOrDefault())
					{
						return true;
					}
					return false;
				}
				return true;
			};
		}
		/// <summary>
		/// Only the first set bound, checked in the order EqualTo, GreaterThan, LessThan, appears
		/// in the text. It returns an empty string when no bound is set.
		/// </summary>
		public override string ToString()
		{
			string text = string.Empty;
			if (this.HasCriteria)
			{
				text = "Number is";
				if (this.EqualTo.HasValue)
				{
					text = text + " equal to " + this.EqualTo.Value;
				}
				else if (this.GreaterThan.HasValue)
				{
					text = text + " greater than " + this.GreaterThan.Value;
				}
				else if (this.LessThan.HasValue)
				{
					text = text + " less than " + this.LessThan.Value;
				}
				text += ".";
			}
			return text;
		}
	}
}

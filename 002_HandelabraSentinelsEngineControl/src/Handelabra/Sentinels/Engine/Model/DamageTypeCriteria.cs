/*
 * Matches damage types against a list of allowed types and builds a label for them. An empty list
 * matches every type.
 */
using System.Collections.Generic;
using System;

namespace Handelabra.Sentinels.Engine.Model
{
	[Serializable]
	public class DamageTypeCriteria : ICriteria<DamageType>
	{
		private List<DamageType> _types;

		public DamageTypeCriteria()
		{
			this._types = new List<DamageType>();
		}
		public bool HasCriteria { get { return this._types.Count > 0; } }

		public void AddType(DamageType type)
		{
			this._types.Add(type);
		}

		public Func<DamageType, bool> GetExpression()
		{
			// The lambda reads _types when it runs, so types added after GetExpression still
			// affect it. A type matches if it equals any listed entry, and duplicates do no harm.
			return damageType =>
			{
				if (this._types.Count > 0)
				{
					bool result = false;
					foreach (DamageType t in this._types)
					{
						result |= (damageType == t);
					}
					return result;
				}
				return true;
			};
		}

		public override string ToString()
		{
			if (this._types.Count > 0)
				return this._types.ToRecursiveString(" or ");
			return String.Empty;
		}

		public string DamageString()
		{
			// An empty list gives "damage"; otherwise the ToString text, with entries separated by
			// " or ", is followed by " damage".
			if (this.ToString() == String.Empty)
				return "damage";
			return this.ToString() + " damage";
		}
	}

}

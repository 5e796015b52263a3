// Stand-in for Parse.ParseQuery<T> (Parse SDK): searches the in-process store (ParseStore).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		private readonly string className;
		private List<Func<ParseObject, bool>> conditions = new List<Func<ParseObject, bool>>();
		private string orderKey;
		private bool descending;

		public ParseQuery(string className)
		{
			this.className = className;
		}

		private ParseQuery<T> With(Func<ParseObject, bool> condition)
		{
			ParseQuery<T> query = (ParseQuery<T>)MemberwiseClone();
			query.conditions = new List<Func<ParseObject, bool>>(conditions);
			if (condition != null)
			{
				query.conditions.Add(condition);
			}
			return query;
		}

		public ParseQuery<T> WhereGreaterThan(string key, object value)
		{
			return With(o => o.ContainsKey(key) && Compare(o[key], value) > 0);
		}

		public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value)
		{
			return With(o => o.ContainsKey(key) && Compare(o[key], value) >= 0);
		}

		public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value)
		{
			return With(o => o.ContainsKey(key) && Compare(o[key], value) <= 0);
		}

		public ParseQuery<T> OrderByDescending(string key)
		{
			ParseQuery<T> query = With(null);
			query.orderKey = key;
			query.descending = true;
			return query;
		}

		/// <summary>Objects pointed to under the key come back filled in (the store always fills them in).</summary>
		public ParseQuery<T> Include(string key)
		{
			// Only copies the query, unlike Parse, where pointed-to objects not named in Include
			// come back unfetched.
			return With(null);
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return Task.FromResult<IEnumerable<T>>(Find().ToList());
		}

		public Task<T> FirstOrDefaultAsync()
		{
			return Task.FromResult(Find().FirstOrDefault());
		}

		private IEnumerable<T> Find()
		{
			// No limit applies here, unlike Parse, whose queries return at most 100 results by
			// default.
			IEnumerable<ParseObject> found = ParseStore.All(className).Where(o => conditions.All(c => c(o)));
			if (orderKey != null)
			{
				Func<ParseObject, object> key = o => o.ContainsKey(orderKey) ? o[orderKey] : null;
				Comparer<object> comparer = Comparer<object>.Create(Compare);
				found = descending ? found.OrderByDescending(key, comparer) : found.OrderBy(key, comparer);
			}
			return found.Cast<T>();
		}

		/// <summary>Orders numbers by value, dates by time and anything else by its text; null comes first.</summary>
		private static int Compare(object a, object b)
		{
			if (a == null || b == null)
			{
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			}
			if (a is DateTime && b is DateTime)
			{
				return ((DateTime)a).ToUniversalTime().CompareTo(((DateTime)b).ToUniversalTime());
			}
			if (IsNumber(a) && IsNumber(b))
			{
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			}
			return string.CompareOrdinal(a.ToString(), b.ToString());
		}

		private static bool IsNumber(object value)
		{
			return value is int || value is long || value is double || value is float || value is short || value is byte || value is decimal;
		}
	}
}

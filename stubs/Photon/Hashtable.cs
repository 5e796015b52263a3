// Stand-in for ExitGames.Client.Photon.Hashtable and the Merge extension of Photon's client library.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon
{
	/// <summary>A dictionary whose indexer gives null for a missing key.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get
			{
				object value;
				TryGetValue(key, out value);
				return value;
			}
			set { base[key] = value; }
		}

		public override string ToString()
		{
			return "{" + string.Join(", ", this.Select(kv => kv.Key + "=" + Format(kv.Value))) + "}";
		}

		private static string Format(object value)
		{
			if (value == null)
			{
				return "null";
			}
			if (value is IEnumerable && !(value is string))
			{
				return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Format)) + "]";
			}
			return value.ToString();
		}
	}

	public static class Extensions
	{
		/// <summary>Copies every entry of addHash into target, replacing existing keys.</summary>
		public static void Merge(this IDictionary target, IDictionary addHash)
		{
			if (addHash == null || target.Equals(addHash))
			{
				return;
			}
			foreach (object key in addHash.Keys)
			{
				target[key] = addHash[key];
			}
		}
	}
}

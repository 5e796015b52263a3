// Stand-in for ExitGames.Client.Photon.Hashtable and the Merge extension of Photon's client library.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon
{
	/// <summary>A dictionary whose indexer gives null for a missing key.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		/// <summary>Takes in one entry of a property table if its key is a string (a custom property): null removes it.</summary>
		internal bool SetCustomProperty(KeyValuePair<object, object> pair)
		{
			if (!(pair.Key is string))
			{
				return false;
			}
			if (pair.Value == null)
			{
				Remove(pair.Key);
			}
			else
			{
				this[pair.Key] = pair.Value;
			}
			return true;
		}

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

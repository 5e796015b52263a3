// Stand-in for Unibill.Impl.MiniJsonExtensions (Unibill's MiniJSON helpers): maps and lists to JSON text and back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Unibill.Impl
{
	public static class MiniJsonExtensions
	{
		public static string toJson(this IDictionary obj)
		{
			StringBuilder builder = new StringBuilder();
			Write(builder, obj);
			return builder.ToString();
		}

		/// <summary>Reads a JSON object: objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;,
		/// whole numbers as long, other numbers as double.</summary>
		public static Dictionary<string, object> hashtableFromJson(this string json)
		{
			// A null string throws here, while MiniJSON's Deserialize returns null for it.
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return Read(document.RootElement) as Dictionary<string, object>;
			}
		}

		private static object Read(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					return element.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
				case JsonValueKind.Array:
					return element.EnumerateArray().Select(Read).ToList();
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long whole;
					return element.TryGetInt64(out whole) ? (object)whole : element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		private static void Write(StringBuilder builder, object value)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string || value is char || value is Enum)
			{
				builder.Append(JsonSerializer.Serialize(value.ToString()));
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is DateTime)
			{
				// This writes ISO 8601 round-trip text, where MiniJSON writes the DateTime's
				// ToString() in the current culture.
				builder.Append(JsonSerializer.Serialize(((DateTime)value).ToString("o", CultureInfo.InvariantCulture)));
			}
			else if (value is IDictionary)
			{
				IDictionary map = (IDictionary)value;
				builder.Append('{');
				bool first = true;
				foreach (object key in map.Keys)
				{
					builder.Append(first ? string.Empty : ",");
					first = false;
					Write(builder, key.ToString());
					builder.Append(':');
					Write(builder, map[key]);
				}
				builder.Append('}');
			}
			else if (value is IEnumerable)
			{
				// Any IEnumerable becomes an array here. MiniJSON takes only IList and writes
				// other objects as their ToString() string.
				builder.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					builder.Append(first ? string.Empty : ",");
					first = false;
					Write(builder, item);
				}
				builder.Append(']');
			}
			else if (value is IConvertible)
			{
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else
			{
				Write(builder, value.ToString());
			}
		}
	}
}

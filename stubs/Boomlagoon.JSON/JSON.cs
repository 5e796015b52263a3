// Stand-in for the Boomlagoon.JSON library, which is not to be had here. It holds only the members
// that DeckDefinition, CardDefinition and the client call, and hands the parsing on to
// System.Text.Json; ToString writes the value back as JSON text.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	/// <summary>
	/// One JSON value. Str, Number, Obj, Array and Boolean hold the value of the matching Type and
	/// are null (NaN for Number, false for Boolean) otherwise.
	/// </summary>
	public class JSONValue
	{
		public JSONValue(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.String:
					Type = JSONValueType.String;
					Str = element.GetString();
					break;
				case JsonValueKind.Number:
					Type = JSONValueType.Number;
					Number = element.GetDouble();
					break;
				case JsonValueKind.Object:
					Type = JSONValueType.Object;
					Obj = new JSONObject(element);
					break;
				case JsonValueKind.Array:
					Type = JSONValueType.Array;
					Array = new JSONArray(element);
					break;
				case JsonValueKind.True:
				case JsonValueKind.False:
					Type = JSONValueType.Boolean;
					Boolean = element.GetBoolean();
					break;
				default:
					Type = JSONValueType.Null;
					break;
			}
		}

		public JSONValue(JSONObject obj) { Type = JSONValueType.Object; Obj = obj; }
		public JSONValue(bool boolean) { Type = JSONValueType.Boolean; Boolean = boolean; }
		public JSONValue(double number) { Type = JSONValueType.Number; Number = number; }

		public static implicit operator JSONValue(JSONObject obj) { return new JSONValue(obj); }
		public static implicit operator JSONValue(bool boolean) { return new JSONValue(boolean); }
		public static implicit operator JSONValue(double number) { return new JSONValue(number); }

		public JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public double Number { get; private set; } = double.NaN;
		public JSONObject Obj { get; private set; }
		public JSONArray Array { get; private set; }
		public bool Boolean { get; private set; }

		public override string ToString()
		{
			switch (Type)
			{
				case JSONValueType.String:
					return JsonSerializer.Serialize(Str);
				case JSONValueType.Number:
					return Number.ToString("R", CultureInfo.InvariantCulture);
				case JSONValueType.Object:
					return Obj.ToString();
				case JSONValueType.Array:
					return Array.ToString();
				case JSONValueType.Boolean:
					return Boolean ? "true" : "false";
				default:
					return "null";
			}
		}
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		private readonly List<JSONValue> _values;

		public JSONArray(JsonElement element)
		{
			_values = element.EnumerateArray().Select(e => new JSONValue(e)).ToList();
		}

		/// <summary>
		/// Throws a JsonException on text that is not JSON, and an InvalidOperationException when
		/// the text is JSON but not an array.
		/// </summary>
		public static JSONArray Parse(string text)
		{
			using (JsonDocument document = JsonDocument.Parse(text))
			{
				return new JSONArray(document.RootElement);
			}
		}

		public override string ToString()
		{
			return "[" + string.Join(",", _values.Select(v => v.ToString())) + "]";
		}

		public IEnumerator<JSONValue> GetEnumerator()
		{
			return _values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// A JSON object, enumerated as its key and value pairs in the order of the text.
	/// </summary>
	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		private readonly Dictionary<string, JSONValue> _values = new Dictionary<string, JSONValue>();
		private readonly List<string> _keys = new List<string>();

		public JSONObject()
		{
		}

		public JSONObject(JsonElement element)
		{
			foreach (JsonProperty property in element.EnumerateObject())
			{
				if (!_values.ContainsKey(property.Name))
				{
					_keys.Add(property.Name);
				}
				_values[property.Name] = new JSONValue(property.Value);
			}
		}

		/// <summary>
		/// Throws a JsonException on text that is not JSON, and an InvalidOperationException when
		/// the text is JSON but not an object.
		/// </summary>
		public static JSONObject Parse(string text)
		{
			using (JsonDocument document = JsonDocument.Parse(text))
			{
				return new JSONObject(document.RootElement);
			}
		}

		public bool ContainsKey(string key)
		{
			return _values.ContainsKey(key);
		}

		/// <summary>
		/// Setting a new key adds it after the existing ones.
		/// </summary>
		public JSONValue this[string key]
		{
			set
			{
				if (!_values.ContainsKey(key))
				{
					_keys.Add(key);
				}
				_values[key] = value;
			}
		}

		public override string ToString()
		{
			return "{" + string.Join(",", _keys.Select(k => JsonSerializer.Serialize(k) + ":" + _values[k])) + "}";
		}

		/// <summary>
		/// Null when the key is missing or its value is not a string.
		/// </summary>
		public string GetString(string key)
		{
			return ContainsKey(key) ? _values[key].Str : null;
		}

		/// <summary>
		/// Null when the key is missing or its value is not an array.
		/// </summary>
		public JSONArray GetArray(string key)
		{
			return ContainsKey(key) ? _values[key].Array : null;
		}

		public JSONObject GetObject(string key)
		{
			return ContainsKey(key) ? _values[key].Obj : null;
		}

		/// <summary>
		/// Throws a KeyNotFoundException for a missing key and a FormatException for a value that
		/// is not a number.
		/// </summary>
		public double GetNumber(string key)
		{
			JSONValue value = _values[key];
			if (value.Type != JSONValueType.Number)
			{
				throw new System.FormatException("JSON value for '" + key + "' is not a number");
			}
			return value.Number;
		}

		/// <summary>
		/// Throws a KeyNotFoundException for a missing key and a FormatException for a value that
		/// is not true or false.
		/// </summary>
		public bool GetBoolean(string key)
		{
			JSONValue value = _values[key];
			if (value.Type != JSONValueType.Boolean)
			{
				throw new System.FormatException("JSON value for '" + key + "' is not a boolean");
			}
			return value.Boolean;
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
		{
			return _keys.Select(k => new KeyValuePair<string, JSONValue>(k, _values[k])).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

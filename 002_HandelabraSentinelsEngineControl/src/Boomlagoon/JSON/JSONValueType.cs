namespace Boomlagoon.JSON
{
	/// <summary>
	/// The JSONValueType describes the type of JSONValue.
	/// </summary>
	public enum JSONValueType
	{
		/// <summary>A JSON String value.</summary>
		String,
		/// <summary>A JSON Number value.</summary>
		Number,
		/// <summary>A JSON Object value.</summary>
		Object,
		/// <summary>A JSON Array value.</summary>
		Array,
		/// <summary>A JSON Boolean value.</summary>
		Boolean,
		/// <summary>A JSON Null value.</summary>
		Null,
	}
}

/*
 * Reads and writes SerializationInfo entries keyed by property name, converting each name into a
 * backing-field key so saves and loads use the same key. Loads can be optional, keeping a default
 * value when reading the key throws.
 */
namespace Handelabra.Sentinels.Engine
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    public static class SerializationHelper
    {
		public static string GetFieldName(string propertyName)
		{
			// For example, 'Title' becomes '<Title>k__BackingField'.
			return string.Format("<{0}>k__BackingField", propertyName);
		}

		public static T TryLoadProperty<T>(SerializationInfo info, string propertyName, bool optional, T defaultValue = default(T))
		{
			T value = defaultValue;

			try
			{
				string fieldName = GetFieldName(propertyName);

				value = (T)info.GetValue(fieldName, typeof(T));
			}
			catch
			{
				// Any exception is caught. A required property rethrows the original exception,
				// while an optional one returns defaultValue.
				if (!optional)
				{
					throw;
				}
			}

			return value;
		}

		public static void SaveProperty<T>(SerializationInfo info, string propertyName, T value)
		{
			string fieldName = GetFieldName(propertyName);

			// Saving goes through the same key conversion as loading, so a property saved here can
			// be read back by TryLoadProperty.
			SaveField(info, fieldName, value);
		}

		public static void SaveField<T>(SerializationInfo info, string fieldName, T value)
		{
			info.AddValue(fieldName, value, typeof(T));
		}

		public static void PrintInfo(SerializationInfo info)
		{
			string infoString = "Info has " + info.MemberCount + " keys: ";
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// Each name is followed by ', ', including the last one.
				infoString += enumerator.Name + ", ";
			}
			Log.Debug(infoString);
		}
    }
}

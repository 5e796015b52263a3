using System.Collections.Generic;
using Parse;
using System.Linq;

namespace Handelabra.Sentinels.View
{
	public class BaseParseObject : ParseObject
	{
        #region Public Constructors

        public BaseParseObject()
            :base()
        {
        }

        #endregion

        #region Protected Functions

		/// <summary>
		/// A missing key gives an empty list rather than null; each element is turned into a string
		/// with ToString.
		/// </summary>
		protected IEnumerable<string> GetStringList (string key)
		{
			IEnumerable<string> result = null;
			List<object> objects = null;
			if (TryGetValue(key, out objects))
			{
				result = objects.Select(o => o.ToString());
			}
			else {
				result = new List<string>();
			}

			return result;
		}

		/// <summary>
		/// On a missing key TryGetValue can still overwrite the out value, so the default passed in
		/// is assigned again afterwards.
		/// </summary>
		protected T GetValue<T>(string key, T defaultValue = default(T))
		{
			T value = defaultValue;
			if (!TryGetValue(key, out value)) value = defaultValue;
			return value;
		}

		#endregion

	}
}

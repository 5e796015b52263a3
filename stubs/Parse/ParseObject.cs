// Stand-in for Parse.ParseObject and Parse.ParseClassNameAttribute (Parse SDK). Saved objects are kept in
// the process (ParseStore); nothing is preloaded and nothing goes over the network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Parse
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ParseClassNameAttribute : Attribute
	{
		public string ClassName { get; private set; }

		public ParseClassNameAttribute(string className)
		{
			ClassName = className;
		}
	}

	public class ParseObject
	{
		private static readonly Dictionary<string, Type> subclasses = new Dictionary<string, Type>();

		internal Dictionary<string, object> Data = new Dictionary<string, object>();

		public string ClassName { get; private set; }
		public string ObjectId { get; internal set; }

		public ParseObject(string className)
		{
			ClassName = className;
		}

		protected ParseObject()
		{
			ParseClassNameAttribute attribute = GetType().GetCustomAttribute<ParseClassNameAttribute>();
			ClassName = attribute != null ? attribute.ClassName : GetType().Name;
		}

		/// <summary>Makes queries and fetched pointers of T's class name come back as T.</summary>
		public static void RegisterSubclass<T>() where T : ParseObject, new()
		{
			subclasses[new T().ClassName] = typeof(T);
		}

		internal static ParseObject Create(string className)
		{
			Type type;
			if (subclasses.TryGetValue(className, out type))
			{
				return (ParseObject)Activator.CreateInstance(type);
			}
			return new ParseObject(className);
		}

		public object this[string key]
		{
			get { return Data[key]; }
			set { Data[key] = value; }
		}

		public bool ContainsKey(string key)
		{
			return Data.ContainsKey(key);
		}

		/// <summary>Gives the value converted to T (numbers between numeric types, lists as List&lt;object&gt;,
		/// maps as Dictionary&lt;string, object&gt;); false when the key is missing or does not convert.</summary>
		public bool TryGetValue<T>(string key, out T result)
		{
			object value;
			result = default(T);
			return Data.TryGetValue(key, out value) && TryConvert(value, out result);
		}

		private static bool TryConvert<T>(object value, out T result)
		{
			result = default(T);
			if (value is T)
			{
				result = (T)value;
				return true;
			}
			Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (typeof(T) == typeof(List<object>) && value is IList)
			{
				result = (T)(object)((IList)value).Cast<object>().ToList();
				return true;
			}
			if (typeof(T) == typeof(Dictionary<string, object>) && value is IDictionary)
			{
				IDictionary map = (IDictionary)value;
				result = (T)(object)map.Keys.Cast<object>().ToDictionary(k => k.ToString(), k => map[k]);
				return true;
			}
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target) && target != typeof(string))
			{
				try
				{
					result = (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>Stores this object (and the unsaved objects it points to) under its class name.</summary>
		public Task SaveAsync()
		{
			ParseStore.Save(this);
			return Task.FromResult(true);
		}

		/// <summary>Removes this object from the store.</summary>
		public Task DeleteAsync()
		{
			ParseStore.Objects(ClassName).Remove(ObjectId);
			return Task.FromResult(true);
		}
	}
}

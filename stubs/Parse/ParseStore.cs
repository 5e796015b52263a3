// Part of the Parse stand-in: the in-process store of saved objects, one list per class name.
// Each saved object is kept as a copy of its data; queries hand out fresh objects built from it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Parse
{
	internal static class ParseStore
	{
		private class Pointer
		{
			public string ClassName;
			public string ObjectId;
		}

		private static readonly Dictionary<string, Dictionary<string, Dictionary<string, object>>> classes = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
		private static readonly Random random = new Random();

		public static void Save(ParseObject obj)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> pair in obj.Data)
			{
				ParseObject child = pair.Value as ParseObject;
				if (child != null)
				{
					if (child.ObjectId == null)
					{
						Save(child);
					}
					data[pair.Key] = new Pointer { ClassName = child.ClassName, ObjectId = child.ObjectId };
				}
				else
				{
					data[pair.Key] = pair.Value;
				}
			}
			if (obj.ObjectId == null)
			{
				obj.ObjectId = NewId();
			}
			Objects(obj.ClassName)[obj.ObjectId] = data;
		}

		private static string NewId()
		{
			const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			return new string(Enumerable.Range(0, 10).Select(i => letters[random.Next(letters.Length)]).ToArray());
		}

		public static Dictionary<string, Dictionary<string, object>> Objects(string className)
		{
			Dictionary<string, Dictionary<string, object>> objects;
			if (!classes.TryGetValue(className, out objects))
			{
				objects = new Dictionary<string, Dictionary<string, object>>();
				classes[className] = objects;
			}
			return objects;
		}

		/// <summary>Fresh copies of every saved object of the class, with the objects they point to filled in.</summary>
		public static IEnumerable<ParseObject> All(string className)
		{
			return Objects(className).Keys.ToList().Select(id => Load(className, id));
		}

		private static ParseObject Load(string className, string objectId)
		{
			Dictionary<string, object> data;
			if (!Objects(className).TryGetValue(objectId, out data))
			{
				return null;
			}
			ParseObject obj = ParseObject.Create(className);
			obj.ObjectId = objectId;
			foreach (KeyValuePair<string, object> pair in data)
			{
				Pointer pointer = pair.Value as Pointer;
				obj.Data[pair.Key] = pointer != null ? Load(pointer.ClassName, pointer.ObjectId) : pair.Value;
			}
			return obj;
		}
	}
}

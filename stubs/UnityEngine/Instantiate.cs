// Stands in for Unity's engine API: what Object.Instantiate does (cloning a GameObject hierarchy, copying the
// serialized fields and pointing references inside the hierarchy at the clone's counterparts).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Dictionary<object, object> none = new Dictionary<object, object>();
				CopyFields(original, copy, none);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go ?? comp.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone;
			UnityRuntime.BeginHold();
			try
			{
				clone = CloneObjects(source, null, map);
				foreach (KeyValuePair<object, object> e in new List<KeyValuePair<object, object>>(map))
				{
					if (e.Key is Component && !(e.Key is Transform))
					{
						CopyFields(e.Key, e.Value, map);
					}
				}
				clone.name = source.name + "(Clone)";
			}
			finally
			{
				UnityRuntime.EndHold();
			}
			return go != null ? (Object)clone : (Object)map[comp];
		}

		static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.layer = source.layer;
			clone.tag = source.tag;
			if (!source.activeSelf)
			{
				clone.SetActive(false);
			}
			map[source] = clone;
			Transform st = source.transform, ct = clone.transform;
			map[st] = ct;
			if (parent != null)
			{
				ct.SetParent(parent, false);
			}
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component cc = clone.components.Find(x => x.GetType() == c.GetType() && !map.ContainsValue(x)) ?? clone.AddComponent(c.GetType());
				map[c] = cc;
				if (c is Behaviour)
				{
					((Behaviour)cc).enabled = ((Behaviour)c).enabled;
				}
			}
			foreach (Transform child in st.children.ToArray())
			{
				if (!child.gameObject.destroyed)
				{
					CloneObjects(child.gameObject, ct, map);
				}
			}
			return clone;
		}

		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields))
			{
				return fields;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serializable(f.FieldType))
					{
						list.Add(f);
					}
				}
			}
			return fieldCache[type] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray)
			{
				// Arrays and lists may nest here, so int[][] or List<int[]> are copied, while
				// Unity does not serialize an array or list held directly inside another.
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serializable(t.GetGenericArguments()[0]);
			}
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType)
			{
				return false;
			}
			// Any struct counts here, marked or not, while Unity serializes a struct of its own
			// only when it is marked Serializable.
			return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
			}
		}

		static object CopyValue(object value, Type type, Dictionary<object, object> map, int depth)
		{
			// A null field stays null in the copy, while Unity's serializer fills a null field of
			// a serializable class with a new instance.
			if (value == null)
			{
				return null;
			}
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (value is string || type.IsPrimitive || type.IsEnum)
			{
				return value;
			}
			if (type.IsArray)
			{
				Array a = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					copy.SetValue(CopyValue(a.GetValue(i), type.GetElementType(), map, depth + 1), i);
				}
				return copy;
			}
			if (value is IList && type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				Type element = type.GetGenericArguments()[0];
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, element, map, depth + 1));
				}
				return copy;
			}
			if (depth > 7)
			{
				return type.IsValueType ? value : null;
			}
			Type vt = value.GetType();
			object result = vt.IsValueType ? value
				: vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(vt, true)
				: RuntimeHelpers.GetUninitializedObject(vt);
			CopyFields(value, result, map);
			return result;
		}
	}
}

// Stands in for Unity's engine API: UnityEngine.Object, the base of everything Unity keeps
// (null when destroyed, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType).
using System;

namespace UnityEngine
{
	/// <summary>
	/// 1078: Unity checks that a scene can be loaded before unloading anything. Here a non-additive
	/// load destroys the current scene's roots and records the name before the builder is asked. An
	/// unknown scene therefore leaves only the kept objects and a logged error.
	/// </summary>
	public class Object
	{
		static int nextId;
		string objectName;
		internal bool destroyed;
		internal readonly int instanceId = System.Threading.Interlocked.Increment(ref nextId);

		public virtual string name
		{
			get { return this.objectName; }
			set { this.objectName = value; }
		}

		public override string ToString() { return (this.name ?? "") + " (" + this.GetType().FullName + ")"; }

		public override bool Equals(object other) { return other is Object ? this == (Object)other : (other == null && IsNull(this)); }

		public override int GetHashCode() { return this.instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		/// <summary>A destroyed object equals null; two objects are equal only when they are the same one.</summary>
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(b, null)) return IsNull(a);
			if (ReferenceEquals(a, null)) return IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

		public static void Destroy(Object obj) { UnityRuntime.QueueDestroy(obj); }

		public static void DestroyObject(Object obj) { UnityRuntime.QueueDestroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is GameObject ? (GameObject)target : target is Component ? ((Component)target).gameObject : null;
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in UnityRuntime.FindComponents(type)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static T[] FindObjectsOfType<T>() where T : Object { return UnityRuntime.FindComponents(typeof(T)).ConvertAll(o => (T)o).ToArray(); }
	}
}

// Stands in for Unity's engine API: GameObject (name, active state, components, messages, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroyOnLoad;
		internal bool isPrefab;
		bool selfActive = true;
		readonly Transform ownTransform;

		/// <summary>
		/// Keeps any int here, while Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;
		/// <summary>
		/// Takes any string here, while Unity rejects a tag not defined in its tag manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			this.ownTransform = new Transform();
			this.ownTransform.owner = this;
			this.components.Add(this.ownTransform);
			UnityRuntime.Register(this);
		}

		public Transform transform { get { return this.ownTransform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return this.selfActive; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!this.selfActive || this.isPrefab || this.destroyed) return false;
				Transform p = this.ownTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}


		public void SetActive(bool value)
		{
			if (this.selfActive == value) return;
			this.selfActive = value;
			UnityRuntime.RefreshHierarchy(this);
		}


		public T AddComponent<T>() where T : Component { return (T)this.AddComponent(typeof(T)); }

		public Component AddComponent(Type type) { return UnityRuntime.AddComponent(this, type); }

		public T GetComponent<T>() { return (T)(object)this.GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in this.components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() { return Array.ConvertAll(this.GetComponents(typeof(T)), c => (T)(object)c); }

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in this.components)
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return (T)(object)this.GetComponentInChildren(typeof(T), false); }

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			Component[] all = this.GetComponentsInChildren(type, includeInactive);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() { return this.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Array.ConvertAll(this.GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			foreach (Transform t in this.ownTransform.SelfAndDescendants())
				if (includeInactive || t.gameObject.activeInHierarchy)
					list.AddRange(t.gameObject.GetComponents(type));
			return list.ToArray();
		}

		public T GetComponentInParent<T>() { return (T)(object)this.GetComponentInParent(typeof(T)); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = this.ownTransform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}


		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!UnityRuntime.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + this.name);
		}


		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in UnityRuntime.RootObjects)
				{
					if (root.name != parts[0] || !root.activeInHierarchy) continue;
					Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in UnityRuntime.LiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}


		/// <summary>
		/// A tag never defined gives an empty array here, while Unity throws for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in UnityRuntime.LiveObjects())
				if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}

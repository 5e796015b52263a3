// Stands in for Unity's engine API: Component and Behaviour (the parts attached to a GameObject).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		internal bool enabledState;
		internal bool born = true;
		internal bool started;

		public GameObject gameObject { get { return this.owner; } }

		public Transform transform { get { return this.owner != null ? this.owner.transform : null; } }

		public override string name
		{
			get { return this.owner != null ? this.owner.name : base.name; }
			set { if (this.owner != null) this.owner.name = value; else base.name = value; }
		}


		public T GetComponent<T>() { return this.owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return this.owner.GetComponent(type); }
		public T[] GetComponents<T>() { return this.owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return this.owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return this.owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return this.owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return this.owner.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return this.isEnabled; }
			set
			{
				if (this.isEnabled == value) return;
				this.isEnabled = value;
				UnityRuntime.Refresh(this);
			}
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}

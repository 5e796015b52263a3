// Stands in for Unity's engine API: Transform (the hierarchy: parent, ordered children, local and world placement).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return this.parentTransform; }
			set { this.SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, this.parentTransform)) return;
			Vector3 pos = this.position;
			Quaternion rot = this.rotation;
			Vector3 scale = this.lossyScale;
			bool wasRoot = ReferenceEquals(this.parentTransform, null);
			if (!wasRoot) this.parentTransform.children.Remove(this);
			this.parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays)
			{
				this.position = pos;
				this.rotation = rot;
				Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
				this.localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (this.owner != null)
			{
				if (newParent == null && !wasRoot) this.owner.dontDestroyOnLoad = false;
				UnityRuntime.RefreshHierarchy(this.owner);
			}
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentTransform != null) t = t.parentTransform;
				return t;
			}
		}

		public int childCount { get { return this.children.Count; } }

		public Transform GetChild(int index) { return this.children[index]; }



		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.parentTransform)
				if (t == other) return true;
			return false;
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children)
					if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string n) { return this.Find(n); }

		public IEnumerator GetEnumerator() { return this.children.ToArray().GetEnumerator(); }

		internal IEnumerable<Transform> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform c in this.children.ToArray())
				foreach (Transform d in c.SelfAndDescendants()) yield return d;
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = this.localScale;
				// Only the local scales are multiplied, so a parent's rotation is ignored; Unity's
				// lossyScale takes the parents' rotations into account.
				for (Transform p = this.parentTransform; p != null; p = p.parentTransform) s = Vector3.Scale(s, p.localScale);
				return s;
			}
		}

		public Vector3 position
		{
			get { return this.parentTransform != null ? this.parentTransform.TransformPoint(this.localPosition) : this.localPosition; }
			set { this.localPosition = this.parentTransform != null ? this.parentTransform.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return this.parentTransform != null ? this.parentTransform.rotation * this.localRotation : this.localRotation; }
			set { this.localRotation = this.parentTransform != null ? Quaternion.Inverse(this.parentTransform.rotation) * value : value; }
		}


		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = this.localRotation * Vector3.Scale(p, this.localScale) + this.localPosition;
			return this.parentTransform != null ? this.parentTransform.TransformPoint(local) : local;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = this.parentTransform != null ? this.parentTransform.InverseTransformPoint(p) : p;
			Vector3 v = Quaternion.Inverse(this.localRotation) * (local - this.localPosition);
			return new Vector3(Div(v.x, this.localScale.x), Div(v.y, this.localScale.y), Div(v.z, this.localScale.z));
		}

		public Vector3 TransformDirection(Vector3 d) { return this.rotation * d; }

		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(this.rotation) * d; }


	}
}

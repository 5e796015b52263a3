// Stands in for Unity's engine API: Rect and Bounds.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object o) { return o is Rect && this == (Rect)o; }
		public override int GetHashCode() { return this.x.GetHashCode() ^ (this.width.GetHashCode() << 2) ^ (this.y.GetHashCode() >> 2) ^ (this.height.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", this.x, this.y, this.width, this.height); }
	}

	[Serializable]
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.extents = size * 0.5f; }
		public Vector3 size { get { return this.extents * 2f; } }
		public Vector3 min { get { return this.center - this.extents; } set { this.SetMinMax(value, this.max); } }
		public Vector3 max { get { return this.center + this.extents; } set { this.SetMinMax(this.min, value); } }
		public void SetMinMax(Vector3 min, Vector3 max) { this.extents = (max - min) * 0.5f; this.center = min + this.extents; }
		public void Encapsulate(Vector3 p) { this.SetMinMax(Vector3.Min(this.min, p), Vector3.Max(this.max, p)); }
		public void Encapsulate(Bounds b) { this.Encapsulate(b.min); this.Encapsulate(b.max); }
		public override string ToString() { return "Center: " + this.center + ", Extents: " + this.extents; }
	}
}

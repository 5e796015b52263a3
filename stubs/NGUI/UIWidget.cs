// Stand-in for NGUI's UIWidget: colour, alpha, size, depth and pivot held as values; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { Center = 4, BottomLeft = 6, BottomRight = 8 }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;
	public int depth;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	/// <summary>Corners (bottom-left, top-left, top-right, bottom-right) in the widget's own space.</summary>
	Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * width, y0 = -po.y * height, x1 = x0 + width, y1 = y0 + height;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	internal Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}

	public void SetDimensions(int w, int h) { width = w; height = h; }
	public virtual void MarkAsChanged() { }
	public void SetDirty() { }
}

// Stand-in for NGUI's NGUIMath: bounds of the widgets under a transform, from their sizes and pivots.
using UnityEngine;

public static class NGUIMath
{
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		return Encapsulate(trans, false, null);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
	{
		return Encapsulate(trans, considerInactive, trans);
	}

	/// <summary>Bounds of every widget's corners, in world space or in the space of 'relativeTo'.</summary>
	static Bounds Encapsulate(Transform trans, bool considerInactive, Transform relativeTo)
	{
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		if (trans == null) return b;
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !w.enabled) continue;
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 p = relativeTo != null ? relativeTo.InverseTransformPoint(corner) : corner;
				if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}
}

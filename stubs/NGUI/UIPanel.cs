// Stand-in for NGUI's UIPanel: keeps alpha and depth; nothing is drawn or clipped.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;

	public int depth;
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	/// <summary>Without a clipping area nothing is ever out of bounds, so the target stays where it is.</summary>
	public bool ConstrainTargetToBounds(Transform target, bool immediate) { return false; }

	public void Refresh() { }
	public void RebuildAllDrawCalls() { }
	public void SetDirty() { }
}

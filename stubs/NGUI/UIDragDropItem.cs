// Stand-in for NGUI's UIDragDropItem: an object that can be dragged (OnDragStart, OnDrag, OnDragEnd) while
// enabled; while dragged it follows the drag, and afterwards a UIDragDropContainer under the surface it was dropped
// on takes it, else it goes back to its place in its grid or table. The drop itself is the OnDrop event that the
// surface under it receives.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Vertical }

	public Restriction restriction = Restriction.None;

	protected bool mDragging;
	protected Transform mParent;
	protected Vector3 mStartPos;
	UIDragScrollView mDragScrollView;

	protected virtual void OnDragStart()
	{
		if (!enabled || mDragging) return;
		mDragging = true;
		mParent = transform.parent;
		mStartPos = transform.localPosition;
		// The item takes the drag, so its scroll view does not scroll meanwhile.
		mDragScrollView = GetComponent<UIDragScrollView>();
		if (mDragScrollView != null) mDragScrollView.enabled = false;
		UICamera.currentTouch.dragged = gameObject;
		OnDragDropStart();
	}

	/// <summary>Called once the drag has begun.</summary>
	protected virtual void OnDragDropStart() { }

	protected virtual void OnDrag(Vector2 delta)
	{
		if (mDragging) transform.localPosition += (Vector3)(delta * UIRoot.GetPixelSizeAdjustment(gameObject));
	}

	protected virtual void OnDragEnd()
	{
		if (!mDragging) return;
		mDragging = false;
		if (mDragScrollView != null) mDragScrollView.enabled = true;
		if (UICamera.currentTouch.dragged == gameObject) UICamera.currentTouch.dragged = null;
		if (transform.parent != mParent) return;
		transform.localPosition = mStartPos;
		// As NGUI releases it: a container on the surface it was dropped on (or above it) takes it.
		UIDragDropContainer container = NGUITools.FindInParents<UIDragDropContainer>(UICamera.currentTouch.current);
		if (container != null)
		{
			transform.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
			NGUITools.MarkParentAsChanged(gameObject);
			Reposition(transform.parent);
		}
		Reposition(mParent);
	}

	static void Reposition(Transform parent)
	{
		UIGrid grid = NGUITools.FindInParents<UIGrid>(parent);
		if (grid != null)
		{
			grid.repositionNow = true;
		}
		UITable table = NGUITools.FindInParents<UITable>(parent);
		if (table != null)
		{
			table.repositionNow = true;
		}
	}
}

// Stand-in for NGUI's UIDragScrollView: passes presses and drags on its object to its scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	[SerializeField] UIScrollView mScrollView;

	public UIScrollView scrollView { get { return mScrollView; } set { mScrollView = value; } }

	void OnPress(bool pressed)
	{
		if (enabled && scrollView != null) scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && scrollView != null) scrollView.Drag();
	}
}

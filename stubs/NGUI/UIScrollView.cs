// Stand-in for NGUI's UIScrollView: reports when a press on its content turns into a drag (onDragStarted);
// nothing is clipped or scrolled on screen.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public UIProgressBar horizontalScrollBar;
	public OnDragNotification onDragStarted;

	bool mPressed;
	bool mDragStarted;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	/// <summary>Scroll position and scroll bars follow the content on screen; nothing is shown, so these only keep the calls.</summary>
	public void ResetPosition() { }
	public void UpdatePosition() { }
	public void UpdateScrollbars() { }
	public void UpdateScrollbars(bool recalculateBounds) { }

	public void Press(bool pressed)
	{
		mPressed = pressed;
		mDragStarted = false;
	}

	public void Drag()
	{
		if (!mPressed || mDragStarted) return;
		mDragStarted = true;
		if (onDragStarted != null) onDragStarted();
	}
}

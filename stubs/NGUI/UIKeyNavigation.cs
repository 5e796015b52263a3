// Stand-in for NGUI's UIKeyNavigation: arrow keys move the selection to the nearest navigable object in
// that direction (or to the one set in onLeft/onRight/onUp/onDown).
using UnityEngine;

public class UIKeyNavigation : MonoBehaviour
{
	public static BetterList<UIKeyNavigation> list = new BetterList<UIKeyNavigation>();

	[SerializeField] GameObject mUp, mDown, mLeft, mRight;

	public GameObject onUp { get { return mUp; } set { mUp = value; } }
	public GameObject onDown { get { return mDown; } set { mDown = value; } }
	public GameObject onLeft { get { return mLeft; } set { mLeft = value; } }
	public GameObject onRight { get { return mRight; } set { mRight = value; } }

	protected virtual void OnEnable() { list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }

	protected GameObject GetLeft() { return onLeft != null ? onLeft : Get(Vector3.left, true); }
	protected GameObject GetRight() { return onRight != null ? onRight : Get(Vector3.right, true); }
	protected GameObject GetUp() { return onUp != null ? onUp : Get(Vector3.up, false); }
	protected GameObject GetDown() { return onDown != null ? onDown : Get(Vector3.down, false); }

	/// <summary>The nearest other navigable object within 45 degrees of the direction, in-line ones preferred.</summary>
	protected virtual GameObject Get(Vector3 myDir, bool horizontal)
	{
		myDir = transform.TransformDirection(myDir);
		Vector3 myCenter = GetCenter(gameObject);
		float min = float.MaxValue;
		GameObject go = null;
		for (int i = 0; i < list.size; i++)
		{
			UIKeyNavigation nav = list[i];
			if (nav == this || !NGUITools.GetActive(nav)) continue;
			Vector3 dir = GetCenter(nav.gameObject) - myCenter;
			if (Vector3.Dot(myDir, dir.normalized) < 0.707f) continue;
			dir = transform.InverseTransformDirection(dir);
			if (horizontal) dir.y *= 2f; else dir.x *= 2f;
			float mag = dir.sqrMagnitude;
			if (mag > min) continue;
			go = nav.gameObject;
			min = mag;
		}
		return go;
	}

	/// <summary>World-space centre of the object's widget, or its position when it has none.</summary>
	protected static Vector3 GetCenter(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w == null) return go.transform.position;
		Vector3[] c = w.worldCorners;
		return (c[0] + c[2]) * 0.5f;
	}

	protected virtual void OnKey(KeyCode key)
	{
		if (!NGUITools.GetActive(this)) return;
		GameObject go = null;
		if (key == KeyCode.LeftArrow) go = GetLeft();
		else if (key == KeyCode.RightArrow) go = GetRight();
		else if (key == KeyCode.UpArrow) go = GetUp();
		else if (key == KeyCode.DownArrow) go = GetDown();
		if (go != null) UICamera.selectedObject = go;
	}
}

// Stand-in for NGUI's UIRoot: the top of an NGUI hierarchy; converts screen pixels to UI units.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	/// <summary>Height of the screen in UI units; the UI is scaled to fit it.</summary>
	public int manualHeight = 720;

	public int activeHeight { get { return manualHeight; } }

	/// <summary>UI units per screen pixel.</summary>
	public float pixelSizeAdjustment { get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; } }

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}
}

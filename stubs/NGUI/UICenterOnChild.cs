// Stand-in for NGUI's UICenterOnChild: when enabled, picks the child nearest the panel's centre and reports it.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	void OnEnable() { Recenter(); }

	public void Recenter()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		Vector3 center = panel != null ? panel.transform.position : transform.position;
		GameObject best = null;
		float min = float.MaxValue;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < min) { min = d; best = t.gameObject; }
		}
		if (best != null && onCenter != null) onCenter(best);
	}
}

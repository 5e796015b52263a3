// Stand-in for NGUI's SpringPosition: glides the local position to a target, a little each frame, then stops.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	/// <summary>NGUI keeps a parent scroll view's bars in step; there are none to draw here.</summary>
	public bool updateScrollView;
	public OnFinished onFinished;

	void Update()
	{
		Vector3 pos = Vector3.Lerp(transform.localPosition, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		bool done = (pos - target).sqrMagnitude < 0.01f;
		transform.localPosition = done ? target : pos;
		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = NGUITools.AddMissingComponent<SpringPosition>(go);
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/*
 * Awake deactivates the object when Android is set and otherwise keeps it active.
 */
using UnityEngine;

public class HideForPlatforms : MonoBehaviour
{
	public bool Android;
	public bool iOS;
	public bool Standalone;

	void Awake()
	{
		gameObject.SetActive(!Android);
	}
}

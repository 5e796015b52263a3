/*
 * Awake is empty, so this component leaves its object as it is.
 */
using UnityEngine;

public class HideForDemo : MonoBehaviour
{
	void Awake()
	{
	}
}

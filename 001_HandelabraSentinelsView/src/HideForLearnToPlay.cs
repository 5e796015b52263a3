/*
 * Awake does nothing, so the object keeps its active state unchanged.
 */
using UnityEngine;

public class HideForLearnToPlay : MonoBehaviour 
{
	void Awake()
	{
	}
}

/*
 * Awake always deactivates the object, because hideObject is set true before the check.
 */
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;

public class HideForDistribution : MonoBehaviour
{
	public bool ExceptForMultiplayerBeta;
	
	void Awake()
	{
		bool hideObject = false;

		hideObject = true;

		if (hideObject)
		{
			gameObject.SetActive(false);
		}
	}
}

/*
 * Opens the configured URL when the object is clicked.
 */
using UnityEngine;


namespace Handelabra.Sentinels.View
{
	public class UIOpenURL : MonoBehaviour
	{
		public string URL;

		private void OnClick()
		{
			Application.OpenURL(URL);
		}
	}
}

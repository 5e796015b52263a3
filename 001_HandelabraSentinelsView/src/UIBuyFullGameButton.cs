/*
 * Button that deactivates its object on Awake and, when clicked, opens
 * GameConstants.GoogleMarketURL if that value isn't null.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class UIBuyFullGameButton : MonoBehaviour
	{
		private void Awake()
		{
			this.gameObject.SetActive(false);
		}

		private void OnClick()
		{
			string url = null;
			url = GameConstants.GoogleMarketURL;
			if (url != null)
			{
				Application.OpenURL(url);
			}
		}
	}
}

/*
 * Holds the labels and animated widget that UICharacterPanel fills in and moves.
 */
using UnityEngine;


namespace Handelabra.Sentinels.View
{
	public class UICharacterPanelHUD : MonoBehaviour
	{
		public UILabel hpLabel;
		public UILabel cardsInPlayLabel;
		public UILabel cardsInHandLabel;
		public UIAnimatedWidget animatedWidget;
	}
}

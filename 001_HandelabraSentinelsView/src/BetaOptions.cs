/*
 * Exposes one inspector-assigned GUIStyle as a public field on a component.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class BetaOptions : MonoBehaviour
	{
		public GUIStyle BetaGUIStyle;
	}
}

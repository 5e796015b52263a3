/*
 * Holds the inspector references for one damage-type choice button.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class UIDamageTypeButton : MonoBehaviour
	{
		public UILabel Label;
		public UISprite DamageTypeSprite;
		public UIButton Button;
		public UIDecisionAnswer DecisionAnswer;
	}
}

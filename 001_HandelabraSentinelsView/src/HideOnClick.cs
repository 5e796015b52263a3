/*
 * Deactivates a target object on click, or on the back action when SupportBackButton is set, then
 * raises OnObjectHidden with that target. Registration with MenuController follows enable and
 * disable.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class HideOnClick : MonoBehaviour
	{
		public delegate void ObjectHiddenHandler(Transform objectThatWasHidden);
		public event ObjectHiddenHandler OnObjectHidden;

		public Transform objectToHide;
		public bool SupportBackButton;

		void OnEnable()
		{
			if (SupportBackButton)
			{
				MenuController.RegisterForBackButton(this);
			}
		}

		void OnDisable()
		{
			if (SupportBackButton)
			{
				MenuController.UnregisterForBackButton(this);
			}
		}

		void Update()
		{
			// The back action is taken only while the target is still active.
			if (SupportBackButton && objectToHide.gameObject.activeSelf && UICustomKeyBinding.GlobalEnabled && MenuController.ShouldGoBack(this))
			{
				HideObject();
			}
		}

		void OnClick()
		{
			HideObject();
		}

		private void HideObject()
		{
			objectToHide.gameObject.SetActive(false);
			if (OnObjectHidden != null)
			{
				OnObjectHidden(objectToHide);
			}
		}
	}
}

using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Lets the device back button (or Escape) press this screen's back button, running the same
    /// onClick handlers as a click would.
    /// </summary>
    public class BackButton : MonoBehaviour
    {
        void OnEnable()
        {
            MenuController.RegisterForBackButton(this);
        }

        void OnDisable()
        {
            MenuController.UnregisterForBackButton(this);
        }

        void Update()
        {
            if (MenuController.ShouldGoBack(this))
            {
                UIButton button = GetComponent<UIButton>();
                // A disabled button ignores the back key just as it ignores clicks.
                if (button != null && button.isEnabled)
                {
                    EventDelegate.Execute(button.onClick);
                }
            }
        }
    }
}

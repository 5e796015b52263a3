using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Keyboard context switching  is handled via UI Game object invisibility, since there isn't an easy 
    /// hook for knowing when a new UI window has opened
    /// objects that go invisible when they are no longer the active context will have their UI panel depth set to 0, to avoid being considered as offering inputs
    /// </summary>
    public class KeyboardContextSwitcher : MonoBehaviour
    {
        //The game object and panel/depth to rely on for checking if this right click controller would be involved in a click
        public GameObject ConsiderActiveWhenEnabled;
        public UIPanel Panel;
        public int Depth;
        public KeyboardContext Context; //The container Context that should switch to this one when enabled/disabled
        public string Subcontext; //The comparison string that should switch to this one when enabled/disabled (Useful for the HeroDetailsPopup)

        /// <summary>
        /// Fills in defaults before registering: its own object and panel, and depth 0 when there
        /// is no panel.
        /// </summary>
        private void Awake()
        {
            if( ConsiderActiveWhenEnabled == null )
            {
                ConsiderActiveWhenEnabled = this.gameObject;
            }

            if( Panel == null )
            {
                Panel = this.gameObject.GetComponent<UIPanel>();
            }

            if( Panel != null )
            {
                Depth = Panel.depth;
            }
            else
            {
                Depth = 0;
            }

            // Registration only happens when the controller already exists; a switcher woken
            // before it is never added.
            if( KeyboardController.Instance != null )
            {
                KeyboardController.Instance.AddKeyboardContextSwitcher( this );
            }
        }

        /// <summary>
        /// Uses activeSelf, so a parent being inactive does not count as inactive here.
        /// </summary>
        public bool IsActiveContext()
        {
            return ( ConsiderActiveWhenEnabled != null && ConsiderActiveWhenEnabled.activeSelf );
        }

        /// <summary>
        /// Occurs when the context changes, whether because this controller was enabled or  disbled.
        /// Note that OnEnabled and OnDisabled are not called on  scripts attached to a gameobject whose parent changes.
        /// </summary>
        public virtual void OnContextChange()
        {
        }

        /// <summary>
        /// Unregisters so the controller keeps no reference to a destroyed switcher.
        /// </summary>
        private void OnDestroy()
        {
            if( KeyboardController.Instance != null )
            {
                KeyboardController.Instance.RemoveKeyboardContextSwitcher( this );
            }
        }
    }
}

/*
 * Binds an NGUI toggle to a saved boolean option, or to a multiplayer room property while in a
 * room. OnEnable loads the value from PlayerPrefsX or the room and pushes it into the toggle. In
 * the local case it also wires OnCheckboxChange, which saves the new value, mirrors it to the room
 * when the master may change it, logs it and refreshes UIGameView.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    [RequireComponent(typeof(UIToggle))]
    public class OptionsCheckbox : MonoBehaviour
    {
        public string PlayerPrefsKey;

        [System.NonSerialized]
        private bool _ignoreChangeEvent = true;

        [System.NonSerialized]
        private UIToggle Toggle;

        void OnEnable()
        {
            Toggle = GetComponent<UIToggle>();

            bool currentValue;

            // The room value is used only when a room key is set and a room is joined; otherwise
            // the local preference is read.
            if (string.IsNullOrEmpty(MultiplayerRoomPropertyKey) || !MultiplayerManager.IsInRoom)
            {
                currentValue = PlayerPrefsX.GetBool(PlayerPrefsKey, DefaultValue);
                EventDelegate.Add(Toggle.onChange, OnCheckboxChange);
            }
            else
            {
                currentValue = MultiplayerManager.GetRoomProperty<bool>(MultiplayerRoomPropertyKey, null);
                UpdateMultiplayerAccessibility();
            }

            Toggle.value = currentValue;
        }

        public bool DefaultValue;
        public string MultiplayerRoomPropertyKey;
        public bool CanMasterChangeValue;

        public void UpdateMultiplayerAccessibility()
        {
            if (MultiplayerManager.IsInRoom)
            {
                // Only the room master may edit, only before marking themselves ready, and only if
                // CanMasterChangeValue allows it; any other player in the room gets a disabled
                // button.
                if (MultiplayerManager.IsRoomMaster && CanMasterChangeValue && !MultiplayerManager.IsLocalPlayerReady)
                {
                    GetComponent<UIButton>().isEnabled = true;
                }
                else
                {
                    GetComponent<UIButton>().isEnabled = false;
                }
            }
        }

        public void OnCheckboxChange()
        {
            if (_ignoreChangeEvent)
            {
                _ignoreChangeEvent = false;
                return;
            }

            PlayerPrefsX.SetBool(PlayerPrefsKey, Toggle.value);

            PlayerPrefsX.Save();

            if (MultiplayerManager.IsRoomMaster && CanMasterChangeValue && !string.IsNullOrEmpty(MultiplayerRoomPropertyKey))
            {
                MultiplayerManager.SetRoomProperty(MultiplayerRoomPropertyKey, Toggle.value);
            }

            Analytics.LogOptionsCheckboxChanged(PlayerPrefsKey, Toggle.value);

            if (UIGameView.Instance != null)
            {
                UIGameView.Instance.UpdateFromOptions();
            }
        }
    }
}

/*
 * Settings panel that shows and edits the stored multiplayer server address and player name
 * overrides.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class MultiplayerDemoSettingsPanel : MonoBehaviour
    {
        public UIInput ServerAddressInput;
        public UIInput PlayerNameInput;

        /// <summary>
        /// Reloads the stored values each time the panel becomes active, so edits that were never
        /// applied do not persist.
        /// </summary>
        void OnEnable()
        {
            ServerAddressInput.value = PlayerPrefsX.GetString(GameConstants.MultiplayerOverrideServerAddressKey);
            PlayerNameInput.value = PlayerPrefsX.GetString(GameConstants.MultiplayerOverridePlayerNameKey);
        }

        public void ApplyChanges()
        {
            PlayerPrefsX.SetString(GameConstants.MultiplayerOverrideServerAddressKey, ServerAddressInput.value);
            PlayerPrefsX.SetString(GameConstants.MultiplayerOverridePlayerNameKey, PlayerNameInput.value);
            // Saving right away writes both values to storage before the panel hides itself.
            PlayerPrefsX.Save();

            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Removes both overrides rather than storing empty text, then saves and hides the panel
        /// just as ApplyChanges does.
        /// </summary>
        public void Clear()
        {        
            PlayerPrefsX.DeleteKey(GameConstants.MultiplayerOverrideServerAddressKey);
            PlayerPrefsX.DeleteKey(GameConstants.MultiplayerOverridePlayerNameKey);        
            PlayerPrefsX.Save();

            gameObject.SetActive(false);
        }
    }
}

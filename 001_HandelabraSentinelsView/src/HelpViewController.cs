using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class HelpViewController : MonoBehaviour
    {
        public HelpPanel HelpPanel;

        private void Start()
        {
            // ShowFirstPage relies on HelpPanel.Awake having built the data model already.
            this.HelpPanel.ShowFirstPage(); // Show the help at the 'Introduction to Sentinels' page...
        }

        public void PlayTutorial() // For the lign to tutorial, via button in the manual.
        {
            // Leaves any multiplayer session before the local tutorial container is created.
            MultiplayerManager.DisconnectAndDestroy();
            var container = NewGameDataContainer.CreateInstance(true);
			container.ConfigureForTutorial ();
            // Respects the player's setting to skip the intro screen.
            if (PlayerPrefsX.GetBool(GameConstants.ShowGameIntroKey, GameConstants.ShowGameIntroDefaultValue))
            {
                MenuController.PushViewController ("GameIntro");
            }
            else
            {
                MenuController.PushViewController("Loading");
            }

        }
    }
}

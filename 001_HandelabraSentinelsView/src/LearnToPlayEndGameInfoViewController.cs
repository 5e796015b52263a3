/*
 * Menu shown after the learn-to-play flow: it keeps the main menu music playing and starts either
 * the tutorial or a freestyle game through GameIntro, or reveals the panel offering play without
 * the tutorial.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class LearnToPlayEndGameInfoViewController : MonoBehaviour
    {
        public UIPanel NoTutorialPanel;

        private void Start()
        {
            MusicHelper.EnsureMusicIsPlaying(GameConstants.MainMenuMusicID);
        }

        public void StartTutorial() // Chosen to play the tutorial...
        {
            // The container is created and configured before the push, because the intro reads
            // NewGameDataContainer.Instance in its Start.
            var container = NewGameDataContainer.CreateInstance(true);
            container.ConfigureForTutorial();
            MenuController.PushViewController("GameIntro");
        }

        public void StartFreestyle()
        {
            var container = NewGameDataContainer.CreateInstance(true);
            container.ConfigureForLearnToPlayNoTutorial();
            MenuController.PushViewController("GameIntro");
        }

        public void PlayAgainPressed()
        {
            Analytics.LogEvent("Show No Tutorial Panel", true);
            NoTutorialPanel.gameObject.SetActive(true);
        }
    }
}

/*
 * Runs the learn-to-play menu. On start it seeds randomness, claims the root view if none is set,
 * starts menu music and loads an environment background. Pressing play leads to a continue-game
 * panel, a no-tutorial panel or the tutorial itself, depending on saved state. Both start paths
 * configure new-game data and run a fade-out intro coroutine, and a flag makes only the first
 * press start a game. Back handling unregisters while the quit dialog is open and registers again
 * if the player cancels.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class LearnToPlayMenuViewController : MonoBehaviour
    {
        public UIPanel ContinueGamePanel;
        public UIPanel NoTutorialPanel;

        public UIPanel MainPanel;
        public UITexture EnvironmentTexture;
        public UIRoot Root;

        public AudioListener Listener;

        /// <summary>
        /// Set by the first StartTutorial or StartFreestyle call and never cleared here, so later
        /// presses during the fade are ignored.
        /// </summary>
        private bool _starting;

        private void Start()
        {
            // Seeds from the current UTC file time cast to int, which keeps only its low 32 bits,
            // so each launch gets a different sequence.
            UnityEngine.Random.seed = (int)DateTime.Now.ToFileTimeUtc();

            // Only when no root view exists yet does this scene become the root and log its
            // screen.
            if (MenuController.Instance.RootViewControllerName == null)
            {
                MenuController.SetRootViewController(Application.loadedLevelName);
                Analytics.LogScreen(Application.loadedLevelName);
            }

            MemoryHelper.DebugPrintReport();
            MusicHelper.EnsureMusicIsPlaying(GameConstants.MainMenuMusicID, null);
            MenuController.RegisterForBackButton(this);
            StartCoroutine(ResourceHelper.LoadEnvironmentStartOfGameTextureAsync(this, EnvironmentTexture, "InsulaPrimalis"));
        }

        private void Update()
        {
            if (MenuController.ShouldGoBack(this))
            {
                // Unregisters while the quit dialog is up. OnDialogComplete registers again for
                // any choice other than Quit.
                MenuController.UnregisterForBackButton(this);
                AndroidDialog dialog = AndroidDialog.Create(string.Empty, "Are you sure you want to quit?", "Quit", "Cancel");
                dialog.OnComplete += OnDialogComplete;
            }
        }

        private void OnDialogComplete(AndroidDialogResult result)
        {
            if (result == AndroidDialogResult.FIRST)
            {
                Application.Quit();
            }
            else
            {
                MenuController.RegisterForBackButton(this);
            }
        }

        private IEnumerator AnimateGameIntro()
        {
            MusicHelper.StopMusic();
            EffectsHelper.PlayEffect(GameConstants.GameStartSoundID, null, true);

            // Waits for the main panel's alpha tween to reach zero before pushing the intro view.
            // After that, this scene's audio listener is turned off.
            yield return StartCoroutine(HOTween.To(MainPanel, GameConstants.FadeOutDuration, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseInOutCubic)).WaitForCompletion());

            MenuController.PushViewControllerAdditive("GameIntro");
            Listener.enabled = false;
        }

        public void StartTutorial()
        {
            if (!_starting)
            {
                _starting = true;

                NewGameDataContainer newGameData = NewGameDataContainer.CreateInstance(true);
                newGameData.ConfigureForTutorial();
                StartCoroutine(AnimateGameIntro());
            }
        }

        public void StartFreestyle()
        {
            if (!_starting)
            {
                _starting = true;

                NewGameDataContainer newGameData = NewGameDataContainer.CreateInstance(true);
                newGameData.ConfigureForLearnToPlayNoTutorial();
                StartCoroutine(AnimateGameIntro());
            }
        }

        public void ContinueGame()
        {
            MenuController.PushViewController("Loading");
        }

        public void DoNotContinue()
        {
            // Hides the panel and removes the saved continue before re-running the play checks, so
            // those checks can move past the continue branch.
            ContinueGamePanel.gameObject.SetActive(false);
            GameSerializer.RemoveContinue();

            PlayTutorialPressed();
        }

        public void PlayTutorialPressed()
        {
            // A saved game in progress takes priority over the tutorial-completed flag. Only a
            // player with neither has the tutorial started directly.
            if (GameSerializer.HasContinue())
            {
                Analytics.LogEvent("Show Continue Game Panel", true);
                ContinueGamePanel.gameObject.SetActive(true);
            }
            else if (PlayerPrefsX.GetBool(GameConstants.HasCompletedTutorialKey, GameConstants.HasCompletedTutorialDefaultValue))
            {
                Analytics.LogEvent("Show No Tutorial Panel", true);
                NoTutorialPanel.gameObject.SetActive(true);
            }
            else
            {
                StartTutorial();
            }
        }

        public void Quit()
        {
            Debug.Log("Bye!");
            // Saves preferences first so pending PlayerPrefs changes are written before the app
            // exits.
            PlayerPrefsX.Save();
            Application.Quit();
        }
    }
}

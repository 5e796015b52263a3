/*
 * Shows a progress bar while the game scene loads asynchronously. Start resets the bar, destroys
 * any leftover end-of-game data and launches StartLoad. StartLoad may stop and wait out the
 * current music, then frees unused assets and memory, then begins loading the game view. Update
 * copies the load operation's progress into the bar.
 */
using System;
using System.Collections;
using System.Linq;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class LoadingViewController : MonoBehaviour
    {
        public UISlider ProgressBar;

        [NonSerialized]
        private AsyncOperation _loadingOperation;

        private void Start()
        {
            ProgressBar.value = 0;
            ProgressBar.ForceUpdate();
            
            EndGameDataContainer endGameData = EndGameDataContainer.Instance;
            if (endGameData != null)
            {
                GameObject.Destroy(endGameData);
            }
            
            StartCoroutine(StartLoad());

            MemoryHelper.DebugPrintReport();
        }
        
        private void Update()
        {
            if(_loadingOperation != null)
            {
                // The bar only moves forward: a reported progress lower than the bar's value is
                // ignored.
                if(ProgressBar != null && ProgressBar.value < _loadingOperation.progress)
                {
                    ProgressBar.value = _loadingOperation.progress;
                    ProgressBar.ForceUpdate();
                }
            }
        }

        private IEnumerator StartLoad()
        {
            if(SingletonMonoBehaviour<AudioController>.DoesInstanceExist()) // This getter throws a fuss during a build... this should help work around that
            {
                AudioObject music = AudioController.GetCurrentMusic();
                if(music != null)
                {
                    bool stopMusic = true;
                    // Music keeps playing only when its ID matches the last turn-taker identifier
                    // of the new game. When there is no new-game data, any playing music is
                    // stopped.
                    if(NewGameDataContainer.Instance != null)
                    {
                        string environmentIdentifier = NewGameDataContainer.Instance.TurnTakerIdentifiers.Last();
                        stopMusic = music.audioID != environmentIdentifier;
                    }
                        
                    if(stopMusic)
                    {
                        UnityEngine.Debug.Log("Stopping music " + music.audioID);
                        AudioController.StopMusic(GameConstants.MusicFadeOutTime);
                        // Waits the full fade time so the fade finishes before assets are
                        // unloaded.
                        yield return new WaitForSeconds(GameConstants.MusicFadeOutTime);
                    }
                }
            }

            // Unloads unused assets and forces a collection, then waits for the end of the frame
            // before starting the scene load.
            yield return Resources.UnloadUnusedAssets();
            GC.Collect();
            yield return new WaitForEndOfFrame();
            
            Analytics.LogScreen("GameView");
            _loadingOperation = Application.LoadLevelAsync("GameView");
        }
    }
}

/*
 * Runs the main menu. Awake shows the continue button only when a saved game exists. Start seeds
 * randomness, claims the root view if none is set, loads product data, fills the news area, starts
 * music, registers for back, lets the expansion panel decide whether to appear, and asks for the
 * latest periodical. News is shown from cached data first. When a refresh is due, the menu waits
 * for it, redraws, and downloads the image if none is cached, retrying every five seconds on
 * failure. Button handlers route to the loading, setup, tutorial and intro views, and debug
 * handlers replace the continue file or clear preferences.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class MainMenuViewController : MonoBehaviour
    {
		public UIButton ContinueButton;
		public UIButton NewGameButton;
		public UIButton MultiverseButton;
		public UIButton OptionsButton;
        public UIButton CreditsButton;
        public UIButton MultiplayerButton;

        public HideOnClick OptionsHideOnClick;

        public UIInput DebugURLLabel;

        public UILabel NewsHeadingLabel;
        public UITexture NewsTexture;
        public UILabel NewsDescriptionLabel;
        public UIButton NewsButton;
        public UILabel NewsButtonLabel;
        
        public UIWebViewPanel NewsWebPanel;

        public UIPanel TutorialPanel;
        
        public FeedbackPanelController FeedbackPanel;

        public TextAsset ProductData;

        public ExpansionInfoPanel ExpansionInfoPanel;
        public GameObject MultiplayerPublicBetaMessage;

        public UIButton PeriodicalGameButton;
        public UILabel PeriodicalGameButtonLabel;
        public TweenScale PeriodicalGameButtonTweenScale;

		private void Awake()
		{
			bool hasContinueFile = GameSerializer.HasContinue();
			ContinueButton.gameObject.SetActive( hasContinueFile );
		}

		private void Start()
		{
            // Seeds from the current UTC file time cast to int, keeping only its low 32 bits.
            UnityEngine.Random.seed = (int)DateTime.Now.ToFileTimeUtc();

            if (MenuController.Instance.RootViewControllerName == null)
            {
                MenuController.SetRootViewController(Application.loadedLevelName);
                Analytics.LogScreen(Application.loadedLevelName);
            }

            // Loaded before ShowExpansionInfo below, which reads DLCHelper.ProductDataModel.
            DLCHelper.InitializeProductDataModel(ProductData);

            // Cached news is shown right away. A refresh runs only when one is due and
            // ParseManager is initialized.
            UpdateNewsArea();
            if (NewsHelper.ShouldUpdate)
            {
                if (ParseManager.Initialized)
                {
                    StartCoroutine(RefreshNews());
                }
            }
            
            MusicHelper.EnsureMusicIsPlaying (GameConstants.MainMenuMusicID);

			MemoryHelper.DebugPrintReport();
			MenuController.RegisterForBackButton( this );

            ExpansionInfoPanel.ShowExpansionInfo();

            if (ParseManager.Initialized)
            {
                // The result arrives only through OnPeriodicalQuerySingleResult. If the manager is
                // not initialized, the button keeps its scene look.
                ScenarioManager.FetchLatestPeriodicalAsync(OnPeriodicalQuerySingleResult);
            }

            PluginListener.ActOnURLIfNecessary();
		}

        private IEnumerator StressTest()
        {
            yield return new WaitForSeconds(1.0f);
            PlayerPrefsX.SetFloat(GameConstants.AnimationSpeedKey, 0.0f);
            PlayerPrefsX.SetFloat(GameConstants.FullCardDurationKey, 0.0f);
            PlayerPrefsX.SetFloat(GameConstants.TextDurationKey, 0.0f);
            MenuController.PushViewController("SetupGame");
        }

		private void Update()
		{
			if( MenuController.ShouldGoBack( this ) )
			{
                // Unregisters while the quit dialog is open. OnDialogComplete registers again for
                // any choice other than Quit.
                MenuController.UnregisterForBackButton(this);
				AndroidDialog dialog = AndroidDialog.Create( String.Empty, "Are you sure you want to quit?", "Quit", "Cancel" );
				dialog.OnComplete += this.OnDialogComplete;
			}
		}

        private void OnPeriodicalQuerySingleResult(Periodical periodical)
        {
            // Turns the button green, relabels it and starts its scale tween only when a
            // periodical exists and the player has no award for it yet.
            if (periodical != null && !ScenarioManager.HasAnyAwardForPeriodical(periodical.ObjectId))
            {
                PeriodicalGameButton.defaultColor = GameConstants.GreenButtonColor;
                PeriodicalGameButton.hover = GameConstants.GreenButtonHoverColor;
                PeriodicalGameButton.pressed = GameConstants.GreenButtonPressedColor;
                PeriodicalGameButtonLabel.text = "new weekly one-shot!";
                PeriodicalGameButtonTweenScale.enabled = true;
            }
        }

		private void OnDialogComplete(AndroidDialogResult result)
		{
			if( result == AndroidDialogResult.FIRST )
			{
				Application.Quit();
			}
			else
			{
				MenuController.RegisterForBackButton( this );
			}
		}

        // returns true if we had one to show
        private bool UpdateNewsArea()
        {
            // The result is true only when there is an item and its image is already cached, so
            // false tells callers to download it. The texture is assigned even when the cached
            // image is null.
            bool result = false;
            
            if (NewsHelper.DisplayNewsItem != null)
            {
                NewsHeadingLabel.text = NewsHelper.DisplayNewsItem.Title;
                NewsDescriptionLabel.text = NewsHelper.DisplayNewsItem.Description;

                string buttonTitle = NewsHelper.DisplayNewsItem.ButtonTitle;
                string buttonUrl = NewsHelper.DisplayNewsItem.ButtonURL;
                // The action button is shown only when both its title and its URL are non-empty.
                if (!String.IsNullOrEmpty(buttonTitle) && !String.IsNullOrEmpty(buttonUrl))
                {
                    NewsButton.gameObject.SetActive(true);
                    NewsButtonLabel.text = buttonTitle;
                }
                else
                {
                    NewsButton.gameObject.SetActive(false);
                }

                Texture2D cachedImage = NewsHelper.CachedNewsImageTexture;
                NewsTexture.mainTexture = cachedImage;
                result = cachedImage != null;
            }

            return result;
        }
        
        private IEnumerator RefreshNews()
        {
            NewsHelper.UpdateNewsItems();
            // Waits frame by frame until LastUpdated has a value, then stores the update time.
            while (!NewsHelper.LastUpdated.HasValue)
            {
                yield return null;
            }
            NewsHelper.StoreUpdatedTime();
            
            Debug.Log("News finished updating!");

            bool loadedCachedTexture = UpdateNewsArea();
            // A download starts only when an item exists but its image was not cached.
            if (!loadedCachedTexture && NewsHelper.DisplayNewsItem != null)
            {
                yield return StartCoroutine(DownloadNewsImage());
            }
        }

        private IEnumerator DownloadNewsImage()
        {
            // Loops until the cache holds a texture. A failed download waits five seconds and
            // tries again, and a null image URL ends the loop.
            while (NewsHelper.CachedNewsImageTexture == null)
            {
                string url = NewsHelper.DisplayNewsItem.ImageURL;
                if (url != null)
                {
                    Debug.Log("Downloading news image: " + url);

                    // Save the path to what we want to use for this url, but don't assign it to the cache key yet so that if something else fetches the same image we only use one of us
                    string path = NewsHelper.CachedNewsImagePath;

                    WWW imageWWW = new WWW(url);
                    yield return imageWWW;

                    Debug.Log("ImageWWW isDone: " + imageWWW.isDone + " bytes: " + imageWWW.bytesDownloaded + " error: " + imageWWW.error);

                    if (imageWWW.isDone && imageWWW.bytesDownloaded > 0 && String.IsNullOrEmpty(imageWWW.error))
                    {
                        NewsHelper.SaveImage(path, imageWWW.bytes);

                        // Check that the cached image we're saving is ours before using it to load
                        if (NewsHelper.CachedNewsImagePath == path)
                        {
                            // The bytes are saved either way. The texture is shown only if the
                            // cache path still matches the one captured before the download.
                            NewsTexture.mainTexture = imageWWW.textureNonReadable;
                        }
                    }
                    else
                    {
                        Debug.LogError("Failed to download image, trying again in a bit.");
                        yield return new WaitForSeconds(5.0f);
                    }
                }
                else
                {
                    Debug.LogWarning("News image URL is null!");
                    break;
                }
            }
        }

        public void NewsActionPressed()
        {
            // Template placeholders in the item's button URL are filled in before the URL opens in
            // the web panel.
            string URL = NewsHelper.ReplaceURLTemplates(NewsHelper.DisplayNewsItem.ButtonURL);
            NewsWebPanel.OpenURL(URL);
        }

        public void NextNewsPressed()
        {
            if (NewsHelper.DisplayNewsItem != null)
            {
                // Advances to the next item, then starts an image download when that item has no
                // cached image. Each such press starts its own download coroutine.
                NewsHelper.DisplayNextItem();
                Debug.Log("Next news: " + NewsHelper.DisplayNewsItem.Title);
                bool loadedCachedTexture = UpdateNewsArea();
                if (!loadedCachedTexture)
                {
                    StartCoroutine(DownloadNewsImage());
                }
            }
        }

        public void ContinuePressed()
		{
            // Disconnects multiplayer first, then moves to loading only if a saved game exists.
            MultiplayerManager.DisconnectAndDestroy();
            if (GameSerializer.HasContinue())
            {
                MenuController.PushViewController("Loading");
            }
		}

		public void NewGamePressed()
		{
            MultiplayerManager.DisconnectAndDestroy();
            // Players who finished or declined the tutorial go to setup. Everyone else sees the
            // tutorial offer.
            if (PlayerPrefsX.GetBool(GameConstants.HasCompletedTutorialKey, GameConstants.HasCompletedTutorialDefaultValue))
            {
                MenuController.PushViewController("SetupGame");
            }
            else
            {
                Analytics.LogEvent("MainMenu Offer Tutorial", false);
                TutorialPanel.gameObject.SetActive(true);
            }
		}

        public void PlayTutorialPressed()
        {
            NewGameDataContainer newGameData = NewGameDataContainer.CreateInstance(true);
            newGameData.ConfigureForTutorial();
            // Tutorial game data is created first. The intro view plays only when the show-intro
            // preference is on, and otherwise the game goes straight to loading.
            if (PlayerPrefsX.GetBool(GameConstants.ShowGameIntroKey, GameConstants.ShowGameIntroDefaultValue))
            {
                MenuController.PushViewController("GameIntro");
            }
            else
            {
                MenuController.PushViewController("Loading");
            }
        }

        public void TutorialNotNowPressed()
        {
            MenuController.PushViewController("SetupGame");
        }

        public void TutorialNeverPressed()
        {
            // Marks the tutorial as complete, so NewGamePressed goes straight to setup from then
            // on.
            PlayerPrefsX.SetBool(GameConstants.HasCompletedTutorialKey, true);
            MenuController.PushViewController("SetupGame");
        }

        public void FacebookInvitePressed()
        {
            // Does nothing unless the SDK is initialized.
            if (Facebook.Unity.FB.IsInitialized)
            {
                Uri appLinkUrl = new Uri("https://fb.me/APP_LINK_ID");
                Uri previewImageUrl = new Uri("http://www.game-site.example/images/largePC-icon-512.png");

                // Show the dialog    
                Facebook.Unity.FB.Mobile.AppInvite(appLinkUrl, previewImageUrl, null);
            }
        }

        public void DebugContinueFromURLPressed()
        {
            StartCoroutine(DebugDownloadContinue());
        }

        private IEnumerator DebugDownloadContinue()
        {
            // Downloads the file at the URL typed in the debug field, replaces the continue file
            // with it and calls ContinuePressed. A failed or empty download changes nothing.
            WWW www = new WWW(DebugURLLabel.value);
            yield return www;

            Debug.Log("Downloaded " + www.bytesDownloaded + " bytes");
            if (www.isDone && www.bytesDownloaded > 0 && www.error == null)
            {
                Debug.Log("Saving to continue file");
                GameSerializer.RemoveContinue();
                string path = GameSerializer.GetSaveFilePath(GameConstants.ContinueFilename);
                System.IO.File.WriteAllBytes(path, www.bytes);

                ContinuePressed();
            }
        }

        public void DebugClearPlayerPrefs()
        {
            // Wipes and saves preferences, then re-checks the continue file to refresh the
            // continue button.
            PlayerPrefsX.DeleteAll();
            PlayerPrefsX.Save();
            ContinueButton.gameObject.SetActive(GameSerializer.HasContinue());
        }

        public void ShowFeedbackPanel()
        {
            // Feedback sent from the menu does not capture a screenshot.
            FeedbackPanel.ShouldCaptureScreenshot = false;
            FeedbackPanel.gameObject.SetActive(true);
        }

        public void Quit()
        {
           Debug.Log("Bye!");
           PlayerPrefsX.Save();
           Application.Quit();
        }

        public void SelectOptionsButton(Transform optionsPanel)
        {
            // Selects the options button and forces its hover state.
            UICamera.selectedObject = OptionsButton.gameObject;
            OptionsButton.SetState(UIButtonColor.State.Hover, true);
        }

        private void ShowMultiplayerBetaMessage()
        {
            // The beta message shows only until the player agrees.
            if (!PlayerPrefsX.GetBool(GameConstants.MultiplayerPublicBetaAgreedKey))
            {
                MultiplayerPublicBetaMessage.SetActive(true);
            }
        }

        public void MultiplayerBetaAgree()
        {
            // Agreeing is stored as a preference and hides the message. Disagreeing quits the app.
            PlayerPrefsX.SetBool(GameConstants.MultiplayerPublicBetaAgreedKey, true);
            MultiplayerPublicBetaMessage.SetActive(false);
        }

        public void MultiplayerBetaDisagree()
        {
            Application.Quit();
        }
    }
}

/*
 * Runs the pre-game intro between the menus and the game view. Start reads the new-game setup from
 * NewGameDataContainer.Instance, or builds a hard-coded sample when none exists, then starts the
 * environment music. It also takes over background textures left by a game setup or periodical
 * games screen. The AnimateIn coroutine slides the villain and hero cards into place, fills five
 * hero slots and fades in the opening lines. When graphics memory exceeds 256 MB, StartLoad adds
 * the GameView scene in the background during the animation; the _animationComplete and
 * _loadComplete flags let whichever coroutine finishes last show the start button or, when
 * spectating, start the game. StartGame then plays a page-flip or fade transition and destroys the
 * intro and previous menu objects, or pushes the Loading view when nothing was loaded in the
 * background.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class GameIntroViewController : MonoBehaviour
    {
        public UIRoot GameIntroRoot;
        /// <summary>
        /// Can be swapped in Start for an already drawn texture, so AnimateIn loads art into it
        /// only when its mainTexture is still null.
        /// </summary>
        public UITexture VillainTexture;
        /// <summary>
        /// Overwritten with the periodical view's effects texture when coming from that screen;
        /// otherwise AnimateIn loads the effects art into it after the villain art.
        /// </summary>
        public UITexture VillainEffectsTexture;
        public UILabel VillainQuoteLabel;
        /// <summary>
        /// Replaced in Start by a texture taken from the previous screen when one exists; otherwise
        /// art is loaded into this widget.
        /// </summary>
        public UITexture EnvironmentTexture;
        public UIButton StartGameButton;
        public UIGrid HeroGrid;
        /// <summary>
        /// Instantiated once per hero, plus unconfigured copies until the grid holds five cells.
        /// </summary>
        public Transform HeroCellPrefab;
        public UIWidget HeroContainer;
        public UIWidget Gradient;
        /// <summary>
        /// Disabled once the additive GameView load has finished.
        /// </summary>
        public AudioListener Listener;
        public UIPanel GameIntroPanel;

        /// <summary>
        /// Setup for the coming game, read by Start, AnimateIn, SetQuoteText and StartLoad; it
        /// comes from the shared instance or from the sample built in Start.
        /// </summary>
        [NonSerialized] private NewGameDataContainer _newGameDataContainer;
        [NonSerialized] private AsyncOperation _loadingOperation;
        /// <summary>
        /// True when GameView should be loaded additively behind the intro. It decides whether
        /// AnimateIn starts StartLoad or shows the button at once, and whether StartGame
        /// transitions in place or pushes the Loading view.
        /// </summary>
        [NonSerialized] private bool _loadGameInBackground = false;
        /// <summary>
        /// Set at the end of AnimateIn; together with _loadComplete it decides which coroutine
        /// shows the tutorial button or starts a spectated game.
        /// </summary>
        [NonSerialized] private bool _animationComplete = false;
        /// <summary>
        /// Set by StartLoad once GameView has loaded.
        /// </summary>
        [NonSerialized] private bool _loadComplete = false;
        /// <summary>
        /// True when a PeriodicalGamesViewController was found in Start; textures are then tweened
        /// from where that screen left them instead of sliding in from off-screen.
        /// </summary>
        [NonSerialized] private bool _animateFromPeriodicalGames = false;
        /// <summary>
        /// Fallback hero line; SetQuoteText may replace it, and AnimateIn shows it on the first
        /// hero cell.
        /// </summary>
        [NonSerialized] private string _heroQuote = "We will stop you!";


        private void Start()
        {
            var forceSynchronousLoad = false;
            // graphicsMemorySize is in megabytes, so 512 enables the background load and 256 does
            // not.
            if (forceSynchronousLoad || SystemInfo.graphicsMemorySize > 256)
            {
                _loadGameInBackground = true;
            }

            // The shared instance is null when this scene runs without a menu having set it up, so
            // a sample setup is built below.
            _newGameDataContainer = NewGameDataContainer.Instance;

            if (_newGameDataContainer == null)
            {
                Debug.LogWarning("New game data container not found, using test setup!");
                _newGameDataContainer = NewGameDataContainer.CreateInstance(false);
                // insert sample data here
                var heroIdentifiers = new List<string>();
                _newGameDataContainer.VillainIdentifier = "Spite";
                heroIdentifiers.Add("Haka");
                heroIdentifiers.Add("Unity");
                heroIdentifiers.Add("Fanatic");

                _newGameDataContainer.EnvironmentIdentifier = "WagnerMarsBase";
                _newGameDataContainer.HeroIdentifiers = heroIdentifiers;

				// Maps a deck identifier to a promo character identifier; AnimateIn uses it to
				// choose a hero's character art and SetQuoteText uses it to pick promo card
				// definitions.
				var identifierDictionary = new Dictionary<string, string>();

                identifierDictionary["Spite"] = "SpiteAgentOfGloomCharacter";

		        _newGameDataContainer.PromoIdentifiers = identifierDictionary;
            }

            var environmentIdentifier = _newGameDataContainer.EnvironmentIdentifier;

            // Start the game audio if necessary! This ensures game audio for a game that doesn't use the menu as it's start point.
            if (MusicHelper.IsMusicPlaying()) // Stop any playing music...
            {
                // The start sound plays only when music was already running; the environment track
                // then replaces it.
                MusicHelper.StopMusic();
                EffectsHelper.PlayEffect(GameConstants.GameStartSoundID, allowConcurrent: true);
            }
            // The environment identifier is passed both as the track and as the
            // environment-specific soundtrack.
            MusicHelper.EnsureMusicIsPlaying(environmentIdentifier, environmentSpecificSoundtrack: environmentIdentifier);

            // Kept invisible until AnimateIn fades it in, which it does only outside the tutorial.
            VillainQuoteLabel.alpha = 0;

            UITexture environmentTexture = null;
            UITexture villainTexture = null;
            // GameObject.Find returns only active objects, so the texture is taken over only while
            // the setup screen is still present.
            var controller = GameObject.Find("GameSetupViewController");
            if (controller != null)
            {
                var gameSetup = controller.GetComponent<GameSetupViewController>();
                environmentTexture = gameSetup.EnvironmentBackgroundTexture;

                // Take the texture since this will be destroyed before the start of the game intro.
                gameSetup.EnvironmentBackgroundTexture = null;
            }
            // Checked after the setup screen, so if both screens exist the periodical environment
            // texture wins. This path also hands over the villain and effects textures, clearing
            // each reference on the source view.
            var periodicalController = GameObject.Find("PeriodicalGamesViewController");
            if (periodicalController != null)
            {
                _animateFromPeriodicalGames = true;
                var periodicalGamesController = periodicalController.GetComponent<PeriodicalGamesViewController>();                
                environmentTexture = periodicalGamesController.SelectedPeriodicalView.LargeEnvironmentTexture;
                periodicalGamesController.SelectedPeriodicalView.LargeEnvironmentTexture = null;
                villainTexture = periodicalGamesController.SelectedPeriodicalView.LargeVillainTexture;
                periodicalGamesController.SelectedPeriodicalView.LargeVillainTexture = null;
                // Only the field is replaced here; unlike the villain texture it is not reparented
                // to this panel.
                VillainEffectsTexture = periodicalGamesController.SelectedPeriodicalView.LargeVillainEffectsTexture;
                periodicalGamesController.SelectedPeriodicalView.LargeVillainEffectsTexture = null;
            }
            // Reparenting moves the texture under this panel so it stays visible here, and
            // MarkParentAsChanged lets NGUI pick up the new parent panel.
            if (environmentTexture != null)
            {
                Debug.Log("Re-using existing environment texture for " + environmentIdentifier);
                environmentTexture.transform.parent = this.GameIntroPanel.transform;
                NGUITools.MarkParentAsChanged(environmentTexture.gameObject);
                EnvironmentTexture = environmentTexture;
            }
            else
            {
                Debug.Log("Loading environment texture for " + environmentIdentifier);
                ResourceHelper.LoadEnvironmentStartOfGameTexture(EnvironmentTexture, environmentIdentifier);
            }

            // No else branch: when no villain texture was taken over, AnimateIn loads one into the
            // existing widget.
            if (villainTexture != null)
            {
                Debug.Log("Re-using existing villain texture");
                villainTexture.transform.parent = this.GameIntroPanel.transform;
                NGUITools.MarkParentAsChanged(villainTexture.gameObject);
                VillainTexture = villainTexture;
            }

            StartCoroutine(AnimateIn());
        }

        /// <summary>
        /// Sequences the whole intro; each yield return of a StartCoroutine or WaitForCompletion
        /// waits for that step to finish before the next starts.
        /// </summary>
        private IEnumerator AnimateIn()
        {
            // Delay a little bit, to allow environment and villain textures
            // to load and update.
            yield return new WaitForSeconds(0.3f);

            // Converts screen pixels to NGUI units. For example, a 1280x720 screen with adjustment
            // 1.5 gives screenHeight 1080 and screenWidth 1920.
            var adjustment = UIRoot.GetPixelSizeAdjustment(VillainTexture.gameObject);
            var screenHeight = Screen.height*adjustment;
            var screenWidth = Screen.width*adjustment;
            // With those numbers the target x is (1080-1920)/2 = -420. A villain texture sized
            // 1080x1080 then spans -960 to 120, so its left edge meets the screen's left edge at
            // -1920/2.
            var villainTargetLocation = new Vector3((screenHeight - screenWidth)/2f, 0);

            if (!_animateFromPeriodicalGames)
            {
                // Anchors update only on enable, so they do not pull the widget back while it is
                // moved by hand and tweened.
                VillainTexture.updateAnchors = UIRect.AnchorUpdate.OnEnable;
                // Starts the villain just past the left screen edge: centre x is -screenWidth/2
                // minus half its width.
                VillainTexture.transform.localPosition = new Vector3((-screenWidth/2f - VillainTexture.width/2f),
                                                                     villainTargetLocation.y,
                                                                     villainTargetLocation.z);
            }

            HeroContainer.updateAnchors = UIRect.AnchorUpdate.OnEnable;
            // The laid-out position is kept as the tween target before the container is moved
            // below the bottom edge.
            var heroTargetLocation = HeroContainer.transform.localPosition;
            HeroContainer.transform.localPosition = new Vector3(heroTargetLocation.x,
                                                                (-screenHeight/2f - HeroContainer.height/2f),
                                                                heroTargetLocation.z);

            var villainIdentifier = _newGameDataContainer.VillainIdentifier;
            var villainCharacter = _newGameDataContainer.VillainCharacter;

            // Skipped when a texture was taken over from the previous screen; the villain art and
            // then the effects art are each awaited in turn.
            if (VillainTexture.mainTexture == null)
            {
                yield return StartCoroutine(ResourceHelper.LoadVillainStartOfGameTextureAsync(this, VillainTexture,
                                                                                              villainIdentifier,
                                                                                              villainCharacter,
                                                                                              false));
                yield return StartCoroutine(ResourceHelper.LoadVillainStartOfGameTextureAsync(this,
                                                                                              VillainEffectsTexture,
                                                                                              villainIdentifier,
                                                                                              villainCharacter,
                                                                                              true));
            }

            // Each configured hero cell gets a depth base 100 above the previous one: 100, 200,
            // 300 for three heroes.
            var depthOffset = 100;

            var heroIdentifiers = _newGameDataContainer.HeroIdentifiers;
            foreach (var identifier in heroIdentifiers)
            {
                var cellTransform = Instantiate(HeroCellPrefab) as Transform;
                cellTransform.parent = this.HeroGrid.transform;
                cellTransform.localScale = Vector3.one;
                cellTransform.localPosition = Vector3.zero;
                NGUITools.MarkParentAsChanged(cellTransform.gameObject);
                // Without a promo entry the character is identifier + "Character"; a
                // PromoIdentifiers entry for the hero replaces it.
                var heroCharacter = identifier + "Character";
                if (_newGameDataContainer.PromoIdentifiers.ContainsKey(identifier))
                {
                    heroCharacter = _newGameDataContainer.PromoIdentifiers[identifier];
                }
                var cell = cellTransform.GetComponent<GameIntroHeroCell>();
                yield return StartCoroutine(cell.Configure(identifier, heroCharacter, depthOffset));
                depthOffset += 100;
            }

            // Pads the grid to five cells, so three heroes add two empty cells; with five or more
            // heroes the count is zero or negative and no cells are added.
            var emptyCellCount = 5 - heroIdentifiers.Count();
            for (var i = 0; i < emptyCellCount; i++)
            {
                var cellTransform = Instantiate(HeroCellPrefab) as Transform;
                cellTransform.parent = this.HeroGrid.transform;
                cellTransform.localScale = Vector3.one;
                NGUITools.MarkParentAsChanged(cellTransform.gameObject);
            }

            // UIGrid lays out its children on its next update; waiting for the end of the frame
            // lets that happen before the tweens read positions.
            HeroGrid.repositionNow = true;

            yield return new WaitForEndOfFrame();

            // From the periodical screen, the environment is tweened to the centre at full-screen
            // size and the villain to its target at screenHeight square. All four tweens run
            // together over 2 seconds, and the wait covers them.
            if (_animateFromPeriodicalGames)
            {
                float duration = 2;
                HOTween.To(EnvironmentTexture.transform, duration,
                           new TweenParms().Prop("localPosition", Vector3.zero)
                                           .Ease(EaseType.EaseInOutCubic));
                HOTween.To(EnvironmentTexture, duration,
                           new TweenParms().Prop("width", Mathf.CeilToInt(screenWidth))
                                           .Prop("height", Mathf.CeilToInt(screenHeight))
                                           .Ease(EaseType.EaseInOutCubic));

                HOTween.To(VillainTexture.transform, duration,
                           new TweenParms().Prop("localPosition", villainTargetLocation)
                                           .Ease(EaseType.EaseInOutCubic));
                HOTween.To(VillainTexture, duration,
                           new TweenParms().Prop("width", Mathf.CeilToInt(screenHeight))
                                           .Prop("height", Mathf.CeilToInt(screenHeight))
                                           .Ease(EaseType.EaseInOutCubic));

                yield return new WaitForSeconds(duration);
            }

            // Only the first hero is used for the opening lines, so the hero list must not be
            // empty, or First throws.
            SetQuoteText(villainIdentifier, heroIdentifiers.First());

            // The load runs alongside the rest of the animation. Without it the button is shown
            // now, because StartGame will push the Loading view instead.
            if (_loadGameInBackground)
            {
                StartCoroutine(StartLoad());
            }
            else
            {
                StartGameButton.gameObject.SetActive(true);
            }

            // Not awaited, so the gradient fades while the villain slides in.
            HOTween.To(Gradient, 1f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseInOutCubic));

            // The villain slide and then the hero slide each take 2 seconds in sequence; from the
            // periodical screen the villain is already in place.
            if (!_animateFromPeriodicalGames)
            {
                yield return
                    StartCoroutine(HOTween.To(VillainTexture.transform, 2.0f,
                                              new TweenParms().Prop("localPosition",
                                                                    villainTargetLocation)
                                                              .Ease(EaseType.EaseOutCubic))
                                       .WaitForCompletion());
            }

            yield return
                StartCoroutine(HOTween.To(HeroContainer.transform, 2.0f,
                                          new TweenParms().Prop("localPosition", heroTargetLocation)
                                                          .Ease(EaseType.EaseOutCubic))
                                       .WaitForCompletion());

            // In the tutorial the villain line and its half-second pause are skipped, but the hero
            // line still appears.
            if (!_newGameDataContainer.IsTutorial)
            {
                yield return
                    StartCoroutine(
                        HOTween.To(VillainQuoteLabel, GameConstants.FadeInDuration,
                                   new TweenParms().Prop("alpha", 1f).Ease(
                                       EaseType.EaseInOutCubic)).WaitForCompletion());

                yield return new WaitForSeconds(0.5f);
            }

            // The hero line goes on the grid's first child cell.
            var firstCell = HeroGrid.GetChild(0).GetComponent<GameIntroHeroCell>();
            firstCell.HeroQuoteLabel.text = _heroQuote;
            firstCell.HeroQuoteLabel.gameObject.SetActive(true);
            firstCell.HeroQuoteLabel.alpha = 0;

            yield return
                StartCoroutine(
                    HOTween.To(firstCell.HeroQuoteLabel, GameConstants.FadeInDuration,
                               new TweenParms().Prop("alpha", 1f).Ease(
                                   EaseType.EaseInOutCubic)).WaitForCompletion());
            yield return new WaitForSeconds(0.5f);

            // Set before the checks below so they and StartLoad see the same state; both
            // coroutines run on the main thread, so whichever finishes second sees both flags
            // true.
            _animationComplete = true;

            // Tutorial games get the button only when both loading and animation are done; for
            // other games StartLoad shows it as soon as loading ends.
            if (_newGameDataContainer.IsTutorial && _loadComplete)
            {
                this.ShowStartGameButton();
            }
            // For a spectator the game starts 2 seconds after both the load and the animation have
            // finished.
            if (MultiplayerManager.IsSpectating && _animationComplete && _loadComplete)
            {
                yield return new WaitForSeconds(2f);

                this.StartGame();
            }
        }

        /// <summary>
        /// Used by both AnimateIn and StartLoad, so in the tutorial the popup appears once both
        /// have finished.
        /// </summary>
        private void ShowStartGameButton()
        {
            StartGameButton.gameObject.SetActive(true);
            if (_newGameDataContainer.IsTutorial) // Show the pregame tutorial pop up...
            {
                StartCoroutine(UIGameView.Instance.ShowPregameTutorialPopup());
            }
        }

        private IEnumerator StartLoad()
        {
	        // Background loading runs at low priority while the intro animates, and the previous
	        // setting is restored after the load.
	        var oldPriority = Application.backgroundLoadingPriority;
	        Application.backgroundLoadingPriority = ThreadPriority.Low;

            // The additive load keeps this intro scene alive while GameView is added; yielding the
            // operation resumes when it is done.
            _loadingOperation = Application.LoadLevelAdditiveAsync("GameView");
            yield return _loadingOperation;

            Listener.enabled = false;
	        Application.backgroundLoadingPriority = oldPriority;

            // Spectators never get a start button; they are started automatically below or by
            // AnimateIn.
            if (!MultiplayerManager.IsSpectating)
            {
                // Non-tutorial games show the button as soon as loading ends. Tutorial games show
                // it here only if the animation already finished; otherwise AnimateIn shows it.
                if (_animationComplete || !this._newGameDataContainer.IsTutorial)
                {
                    ShowStartGameButton();
                }
            }
            // Set after the button check; AnimateIn reads it once its own animation has finished.
            _loadComplete = true;
            // Enable spectate
            if (MultiplayerManager.IsSpectating && _animationComplete && _loadComplete)
            {
                yield return new WaitForSeconds(2f);

                this.StartGame();
            }
        }

        /// <summary>
        /// Returns the first object found in the given name order, or null when none is active.
        /// </summary>
        private GameObject FindFirstObject(params string[] names)
        {
            foreach (var name in names)
            {
                var obj = GameObject.Find(name);
                if (obj != null)
                {
                    return obj;
                }
            }
            return null;
        }

        /// <summary>
        /// Leaves the intro for the game. The previous menu root and controller are whichever of
        /// the three candidate screens is still active.
        /// </summary>
        private IEnumerator AnimateStartGame()
        {
            var previousRoot = FindFirstObject("GameSetupRoot", "LearnToPlayMenuRoot", "PeriodicalGamesRoot");
            var previousVC = FindFirstObject("GameSetupViewController", "LearnToPlayMenuViewController", "PeriodicalGamesViewController");

            // A stored preference chooses between the book page-flip and a plain fade.
            var usePageFlip = PlayerPrefsX.GetBool(GameConstants.UsePageFlipTransitionKey, GameConstants.UsePageFlipDefaultValue);

            if (usePageFlip)
            {
                var bookController = UIGameView.Instance.BookController;
                bookController.book.SetPage(1, true);
                yield return new WaitForEndOfFrame();
                yield return this.StartCoroutine(bookController.RenderToBookStartPages());

                bookController.BookCamera.enabled = true;
                // The previous root and the intro root are hidden between RenderToBookStartPages
                // and RenderToBookEndPages, so the two renders see different scenes.
                if (previousRoot != null)
                {
                    previousRoot.gameObject.SetActive(false);
                }
                this.GameIntroRoot.gameObject.SetActive(false);
                UIGameView.Instance.TutorialPanel.ClearPopupsImmediate();

                yield return new WaitForEndOfFrame();
                yield return this.StartCoroutine(bookController.RenderToBookEndPages());

                yield return StartCoroutine(bookController.NextPage());
                bookController.BookCamera.enabled = false;
                bookController.CleanUp();
            }
            else
            {
                // The environment fade is not awaited; it runs with the panel fade, and only the
                // panel fade is waited on.
                UIGameView.Instance.TutorialPanel.ClearPopupsImmediate();
                HOTween.To(this.EnvironmentTexture, GameConstants.FadeOutDuration,
                           new TweenParms().Prop("alpha", 0f)
                                           .Ease(EaseType.EaseInOutCubic));
                yield return
                    this.StartCoroutine(HOTween.To(this.GameIntroPanel, GameConstants.FadeOutDuration,
                                                   new TweenParms().Prop("alpha", 0f)
                                                                   .Ease(EaseType.EaseInOutCubic)).WaitForCompletion());
            }

            Destroy(this.GameIntroRoot.gameObject);
            // Run on UIGameView so it keeps going after this object is destroyed below, which
            // stops every coroutine started on this behaviour.
            UIGameView.Instance.StartCoroutine(UIGameView.Instance.StartGame(false));
            if (previousVC != null)
            {
                Destroy(previousVC);
            }
            if (previousRoot != null)
            {
                Destroy(previousRoot);
            }
            // Destroyed last, which also ends this coroutine.
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Called by the start button and by the spectate paths. With a background load it does
        /// nothing until UIGameView.Instance exists.
        /// </summary>
        public void StartGame()
        {
            if (_loadGameInBackground)
            {
                if (UIGameView.Instance != null)
                {
                    // Stops any intro coroutines still running, such as pending waits or tween
                    // steps, before the exit transition begins.
                    StopAllCoroutines();
                    Analytics.LogScreen("GameView");
                    StartCoroutine(AnimateStartGame());
                }
            }
            else
            {
                // Without a background load the game view is not loaded yet, so the Loading view
                // is pushed instead.
                MenuController.PushViewController("Loading");
            }
        }
        /// <summary>
        /// Picks the two opening lines. The villain's line is looked up by the hero character's
        /// card identifier, and the hero's line by the villain character's identifier. Each
        /// character card is the deck's first initial card, or a promo card when PromoIdentifiers
        /// has an entry for that deck.
        /// </summary>
        private void SetQuoteText(string villainTurnTakerIdentifier, string heroTurnTakerIdentifier)
        {
            var villainDefinition = DeckDefinitionCache.GetDeckDefinition(villainTurnTakerIdentifier);
            var villainCharacterCardIdentifier = villainDefinition.InitialCardIdentifiers.FirstOrDefault();
            var villainCharacterCardDefinition =
                villainDefinition.CardDefinitions.Where(c => c.Identifier == villainCharacterCardIdentifier).
                    FirstOrDefault();

            var heroDefinition = DeckDefinitionCache.GetDeckDefinition(heroTurnTakerIdentifier);
            var herocharacterCardIdentifier = heroDefinition.InitialCardIdentifiers.FirstOrDefault();
            var heroCharacterCardDefinition =
                heroDefinition.CardDefinitions.Where(c => c.Identifier == herocharacterCardIdentifier)
                              .FirstOrDefault();

             // A promo entry swaps both the identifier used as the other side's lookup key and the
             // card definition, matched on PromoIdentifier.
             if (_newGameDataContainer.PromoIdentifiers.ContainsKey(villainTurnTakerIdentifier))
             {
                 villainCharacterCardIdentifier = _newGameDataContainer.PromoIdentifiers[villainTurnTakerIdentifier];
                 villainCharacterCardDefinition =
                    villainDefinition.PromoCardDefinitions.Where(c => c.PromoIdentifier == villainCharacterCardIdentifier).
                        FirstOrDefault();
             }
             if (_newGameDataContainer.PromoIdentifiers.ContainsKey(heroTurnTakerIdentifier))
             {
                 herocharacterCardIdentifier = _newGameDataContainer.PromoIdentifiers[heroTurnTakerIdentifier];
                 heroCharacterCardDefinition =
                    heroDefinition.PromoCardDefinitions.Where(c => c.PromoIdentifier == herocharacterCardIdentifier)
                                  .FirstOrDefault();
             }

             // With no card definition the label keeps its current text; with neither a matching
             // nor a default line the label is hidden.
             if (villainCharacterCardDefinition != null)
             {
                 if (villainCharacterCardDefinition.OpeningLines != null &&
                     villainCharacterCardDefinition.OpeningLines.ContainsKey(herocharacterCardIdentifier))
                 {
                     VillainQuoteLabel.text = villainCharacterCardDefinition.OpeningLines[herocharacterCardIdentifier];
                 }
                 else if (villainCharacterCardDefinition.DefaultOpeningLine != null)
                 {
                     VillainQuoteLabel.text = villainCharacterCardDefinition.DefaultOpeningLine;
                 }
                 else
                 {
                     VillainQuoteLabel.gameObject.SetActive(false);
                 }
             }


             // With no hero card definition or no line, _heroQuote keeps its initial value.
             if (heroCharacterCardDefinition != null)
             {
                 if (heroCharacterCardDefinition.OpeningLines != null &&
                     heroCharacterCardDefinition.OpeningLines.ContainsKey(villainCharacterCardIdentifier))
                 {
                     _heroQuote = heroCharacterCardDefinition.OpeningLines[villainCharacterCardIdentifier];
                 }
                 else if (heroCharacterCardDefinition.DefaultOpeningLine != null)
                 {
                     _heroQuote = heroCharacterCardDefinition.DefaultOpeningLine;
                 }
             }
        }
    }

}

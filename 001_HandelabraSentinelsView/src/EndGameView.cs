/*
 * Runs the end of game screen: it shows the result of the finished game and lets players try
 * again, start a new game, return to the menu, share a screenshot or go on to the learn to play
 * screens. Start reads the GameOverAction from EndGameDataContainer, or builds a sample game when
 * no container exists. From the ending result it picks the textures, share text and music, then
 * fills the villain and hero cells and fades in. Outside multiplayer the buttons act at once. In a
 * room, a press only sets the player property "x"; Update counts those votes each frame, resets
 * shared properties once everyone agrees, and waits for the room's "go" property to read false
 * before changing scene.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon.LoadBalancing;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class EndGameView : MonoBehaviour
	{
		public UILabel DescriptionLabel;
		public UITexture EnvironmentTexture;
		public UITexture EndingTexture;
		public UITexture EndingEffectsTexture;
		public UITexture EnvironmentEndingTexture;
		public UITexture EnvironmentEndingEffectsTexture;
		public UIGrid HeroGrid;
		public UIButton TryAgainButton;
		public UIButton NewGameButton;
		public UIButton MainMenuButton;
		public Transform HeroCellPrefab;
		public UIWidget HeroContainer;
		public UISprite FadeInSprite;

        public UIButton ShareButton;
        public UILabel ShareButtonLabel;
        public UILabel ShareResultLabel;

        public EndGameTurnTakerCell VillainCell;

		public UIVoteMarker TryAgainVoteMarker;

		public UIVoteMarker NewGameVoteMarker;

        public UIPanel LearnToPlayPanel;
        public UIButton LearnToPlayNextButton;

        public UIPanel PeriodicalGamePanel;
        public PeriodicalView PeriodicalView;

        /// <summary>
        /// Set in Start and used by try again to rebuild the same setup; it is null until Start
        /// runs.
        /// </summary>
        [NonSerialized]
        private Game Game;
        /// <summary>
        /// Cached after the first capture, so later share presses reuse the same image.
        /// </summary>
        [NonSerialized]
        private Texture2D _shareScreenshot;
        [NonSerialized]
        private string _shareMessage = "Game over! #SentinelsGame";

        /// <summary>
        /// Set once every player has voted for a new game; after that, Update only waits for "go"
        /// to read false.
        /// </summary>
        [NonSerialized]
		private bool _waitingForNewGame;

		/// <summary>
		/// Set once every player has voted to try again; after that, Update only waits for "go" to
		/// read false.
		/// </summary>
		[NonSerialized]
		private bool _waitingForTryAgain;

        /// <summary>
        /// Decides which learn to play scene comes next.
        /// </summary>
        [NonSerialized]
        private bool _wasVictory;

		void Start()
		{
			// Frees assets that are no longer referenced and forces a collection before the ending
			// textures load.
			Resources.UnloadUnusedAssets();
			GC.Collect();

			// The fade sprite starts visible with the container's FadeColor and is tweened to
			// transparent at the end of Start.
			this.FadeInSprite.gameObject.SetActive(true);

			GameOverAction gameOverAction;
			EndGameDataContainer container = EndGameDataContainer.Instance;
			if (container != null)
			{
				gameOverAction = container.GameOverAction;
				this.FadeInSprite.color = container.FadeColor;
			}
			else
			{
				// Without a container, a fixed sample game with a victory result is built so the
				// scene still has data to show.
				Debug.Log("Using testing end game setup");

				var characters = new Dictionary<string, string>
				{
					{ "Tachyon", "TheSuperScientificTachyonCharacter" },
					{ "Legacy", "YoungLegacyCharacter" }
				};
				var game = new Game(new string[] { "BaronBlade", "Bunker", "Legacy", "Tachyon", "TheWraith", "InsulaPrimalis" }, false, characters, null, false);
                game.PeriodicalObjectID = "MTToFIoVmi";
				var controller = new GameController(game);
				gameOverAction = new GameOverAction(controller, EndingResult.VillainDestroyedVictory, string.Empty);
			}
			
            _wasVictory = gameOverAction.ResultIsVictory;
			this.Game = gameOverAction.GameController.Game;

			TurnTaker villain = gameOverAction.GameController.FindVillainTurnTakerController().TurnTaker;
			TurnTaker environment = gameOverAction.GameController.FindEnvironmentTurnTakerController().TurnTaker;

			this.DescriptionLabel.text = gameOverAction.ResultIsVictory ? "you win!" : "you lose!";

			// Environment defeat and the environment-destroyed alternate victory use the special
			// environment ending textures. Every other result loads the environment texture plus
			// the villain ending and effects textures, and its share text depends on victory.
			if (gameOverAction.EndingResult == EndingResult.EnvironmentDefeat)
			{
				ResourceHelper.LoadSpecialEnvironmentEndingTexture(this.EnvironmentEndingTexture, gameOverAction, false);
				ResourceHelper.LoadSpecialEnvironmentEndingTexture(this.EnvironmentEndingEffectsTexture, gameOverAction, true);
                _shareMessage = string.Format("I was defeated by {0} in #SentinelsGame", environment.Name);
			}
			else if (gameOverAction.EndingResult == EndingResult.AlternateVictoryEnvironmentDestroyed)
			{
				ResourceHelper.LoadSpecialEnvironmentEndingTexture(this.EnvironmentEndingTexture, gameOverAction, false);
				ResourceHelper.LoadSpecialEnvironmentEndingTexture(this.EnvironmentEndingEffectsTexture, gameOverAction, true);
                _shareMessage = string.Format("I triumphed over {0} with help from {1} in #SentinelsGame", villain.CharacterCard.Title, environment.Name);
            }
			else
			{
				ResourceHelper.LoadEnvironmentEndingTexture(this.EnvironmentTexture, gameOverAction, false);
				ResourceHelper.LoadVillainEndingTexture(this.EndingTexture, gameOverAction, false);
				ResourceHelper.LoadVillainEndingTexture(this.EndingEffectsTexture, gameOverAction, true);
                if (gameOverAction.ResultIsVictory)
                {
                    _shareMessage = string.Format("I triumphed over {0} in #SentinelsGame", villain.CharacterCard.Title);
                }
                else
                {
                    _shareMessage = string.Format("I was defeated by {0} in #SentinelsGame", villain.CharacterCard.Title);
                }
            }

			// One hero cell is created per hero turn taker controller, in the order the game
			// controller returns them.
			this.VillainCell.ConfigureWithVillain(villain);
			foreach (HeroTurnTakerController heroController in gameOverAction.GameController.FindHeroTurnTakerControllers())
			{
				EndGameTurnTakerCell cell = AddCell(this.HeroCellPrefab);
				cell.ConfigureWithHeroCharacterCard(heroController.CharacterCard);
			}

			this.HeroGrid.repositionNow = true;

			// Try again is offered only after a loss. In a room, Update may still hide it later.
			this.TryAgainButton.gameObject.SetActive(!gameOverAction.ResultIsVictory);

			// Victory plays the victory track. A loss tries the end game prefix plus the
			// environment identifier for an environment defeat, otherwise the prefix plus the
			// villain's promo or card identifier, with the matching collection. If that track does
			// not play, the general defeat track is used.
			string musicID;
			string collectionID = null;
			if (gameOverAction.ResultIsVictory)
			{
				musicID = GameConstants.EndGameVictoryMusicID;
			}
			else
			{
				musicID = GameConstants.EndGameDefeatMusicID;
				if (gameOverAction.EndingResult == EndingResult.EnvironmentDefeat)
				{
					musicID = GameConstants.EndGameMusicPrefix + environment.Identifier;
					collectionID = environment.Identifier;
				}
				else
				{
					string villainID = villain.CharacterCard.Definition.PromoIdentifier ?? villain.CharacterCard.Identifier;
					musicID = GameConstants.EndGameMusicPrefix + villainID;
					collectionID = villain.DeckDefinition.Identifier;
				}
			}
			bool playedMusic = MusicHelper.EnsureMusicIsPlaying(musicID, collectionID);
			if (!playedMusic)
			{
				MusicHelper.EnsureMusicIsPlaying(GameConstants.EndGameDefeatMusicID);
			}

			// Clears this player's earlier vote so it is not counted on this screen.
			if (MultiplayerManager.IsInRoom)
			{
				MultiplayerManager.SetPlayerProperty("x", null);
			}

            // The periodical panel shows only when the game has a periodical ID that
            // ScenarioManager resolves; in every other case it is hidden.
            string periodicalID = this.Game.PeriodicalObjectID;
            if (!string.IsNullOrEmpty(periodicalID))
            {
                Periodical periodical = ScenarioManager.GetPeriodicalByID(periodicalID);

                if (periodical != null)
                {
                    this.PeriodicalGamePanel.gameObject.SetActive(true);
                    this.PeriodicalView.ConfigureWithPeriodical(periodical, this.Game.IsMultiplayer);
                }
                else
                {
                    this.PeriodicalGamePanel.gameObject.SetActive(false);
                }
            }
            else
            {
                this.PeriodicalGamePanel.gameObject.SetActive(false);
            }

            HOTween.To(this.FadeInSprite, GameConstants.MusicFadeOutTime, new TweenParms()
				.Prop("alpha", 0f)
				.Ease(EaseType.EaseInOutCubic));
		}

		/// <summary>
		/// Returns a deferred query over the room's players whose "x" property is a byte equal to
		/// action, so each Count() re-reads the current properties. Players that are null, have no
		/// properties or hold another type are skipped.
		/// </summary>
		private IEnumerable<Player> PlayersVotingForAction(byte action)
		{
			return from p in MultiplayerManager.PlayersInCurrentRoom.Values
				   where p != null &&
					   p.CustomProperties != null &&
						p.CustomProperties.ContainsKey("x") &&
						p.CustomProperties["x"] is byte &&
						(byte)p.CustomProperties["x"] == action
				   select p;
		}

		void Update()
		{
			if (MultiplayerManager.IsInRoom)
			{
				// Once a vote has passed, every client waits for "go" to read false, then clears
				// the decision manager before switching scene.
				if (_waitingForNewGame)
				{
					if (!MultiplayerManager.GetRoomProperty<bool>("go"))
					{
						MultiplayerManager.Instance.DecisionManager.ClearState();
						MenuController.PushViewController("SetupGame");
					}
				}
				else if (_waitingForTryAgain)
				{
					if (!MultiplayerManager.GetRoomProperty<bool>("go"))
					{
						MultiplayerManager.Instance.DecisionManager.ClearState();

						NewGameDataContainer container = NewGameDataContainer.CreateInstance(true);
						// Try again builds a new game from the finished Game and loads it.
						container.ConfigureWithGame(this.Game);
						MenuController.PushViewController("Loading");
					}
				}
				else
				{
					// Orphaned heroes hide the try again button and also block a try again vote
					// from passing.
					int orphanedHeroCount = MultiplayerManager.GetOrphanedHeroes().Count();
					if (TryAgainButton.gameObject.activeSelf && orphanedHeroCount > 0)
					{
						TryAgainButton.gameObject.SetActive(false);
					}

					// Value 1 is set by NewGamePressed and value 2 by TryAgainPressed, and the
					// markers show who picked each.
					IEnumerable<Player> playersVotingForMainMenu = PlayersVotingForAction(1);
					NewGameVoteMarker.ShowVotesForPlayers(playersVotingForMainMenu, false);

					IEnumerable<Player> playersVotingForTryAgain = PlayersVotingForAction(2);
					TryAgainVoteMarker.ShowVotesForPlayers(playersVotingForTryAgain, false);

					// A vote passes only when its count equals the room's player count, and the
					// new game vote is checked first.
					if (playersVotingForMainMenu.Count() == MultiplayerManager.PlayersInCurrentRoom.Count)
					{
						_waitingForNewGame = true;
						// Only the room master resets the room properties: it stores a new seed
						// taken from the current time and cast to int, nulls the other game keys
						// and clears the final decision answer queue. Every client then clears its
						// own "r", "u" and "h" properties.
						if (MultiplayerManager.IsRoomMaster)
						{
							var roomProperties = MultiplayerManager.Instance.Client.CurrentRoom.CustomProperties;
							roomProperties["s"] = (int)DateTime.Now.ToFileTimeUtc();
							roomProperties["C4"] = null;
							roomProperties["go"] = null;
							roomProperties["C2"] = null;
							roomProperties["C1"] = null;

                            roomProperties["C5"] = null;

                            roomProperties["C3"] = null;
							roomProperties["a"] = null;
							MultiplayerManager.SetRoomProperties(roomProperties);
							MultiplayerManager.ClearFinalDecisionAnswerQueue();
						}
						var playerProperties = new ExitGames.Client.Photon.Hashtable();
						playerProperties["r"] = null;
						playerProperties["u"] = null;
						playerProperties["h"] = null;
						MultiplayerManager.SetPlayerProperties(playerProperties);
					}
					else if (playersVotingForTryAgain.Count() == MultiplayerManager.PlayersInCurrentRoom.Count
						&& orphanedHeroCount == 0)
					{
						_waitingForTryAgain = true;

						if (MultiplayerManager.IsRoomMaster)
						{
							var roomProperties = MultiplayerManager.Instance.Client.CurrentRoom.CustomProperties;

							// The seed stays unchanged when "C8" names a periodical whose scenario
							// has a RandomSeed; otherwise a new time-based seed is stored.
							bool changeSeed = true;
							string periodicalID = MultiplayerManager.GetRoomProperty<string>("C8");
							if (!string.IsNullOrEmpty(periodicalID))
							{
								var periodical = ScenarioManager.GetPeriodicalByID(periodicalID);
								if (periodical != null)
								{
									if (periodical.Scenario.RandomSeed != null)
									{
										changeSeed = false;
									}
								}
							}

							if (changeSeed)
							{
								roomProperties["s"] = (int)DateTime.Now.ToFileTimeUtc();
							}

                            roomProperties["go"] = null;
							MultiplayerManager.SetRoomProperties(roomProperties);
							MultiplayerManager.ClearFinalDecisionAnswerQueue();
						}
						// Unlike the new game path, each client clears only its "u" property here.
						var playerProperties = new ExitGames.Client.Photon.Hashtable();
						playerProperties["u"] = null;
						MultiplayerManager.SetPlayerProperties(playerProperties);
					}
				}
			}
		}

		/// <summary>
		/// Instantiates the prefab under the hero grid, activates it, and returns its cell
		/// component.
		/// </summary>
		private EndGameTurnTakerCell AddCell(Transform prefab)
		{
			GameObject cellGO = NGUITools.AddChild(this.HeroGrid.gameObject, prefab.gameObject);
			cellGO.SetActive(true);
			EndGameTurnTakerCell cell = cellGO.GetComponent<EndGameTurnTakerCell>();
			return cell;
		}

		private IEnumerator StressTest()
		{
			yield return new WaitForSeconds(1f);

			MainMenuPressed();
		}

		/// <summary>
		/// Does nothing until Start has set Game. In a room it only casts vote 2; alone it loads a
		/// new game configured from the finished one.
		/// </summary>
		public void TryAgainPressed()
		{
			if (this.Game != null)
			{
				if (MultiplayerManager.IsInRoom)
				{
					MultiplayerManager.SetPlayerProperty("x", (byte)2);
				}
				else
				{
					NewGameDataContainer container = NewGameDataContainer.CreateInstance(true);
					container.ConfigureWithGame(this.Game);
					MenuController.PushViewController("Loading");
				}
			}
		}

		public void MainMenuPressed()
		{
			// In a room, this leaves the room and pops to the multiplayer menu; otherwise it pops
			// to the root view controller.
			if (MultiplayerManager.IsInRoom)
			{
				MultiplayerManager.LeaveRoom(false);
				MenuController.PopToViewController("MultiplayerMenu");
			}
			else
			{
				MenuController.PopToRootViewController();
			}
		}

		public void NewGamePressed()
		{
			// In a room this only casts vote 1 for Update to count; alone it goes straight to game
			// setup.
			if (MultiplayerManager.IsInRoom)
			{
				MultiplayerManager.SetPlayerProperty("x", (byte)1);
			}
			else
			{
				MenuController.PushViewController("SetupGame");
			}
		}

        public void SharePressed()
        {
            StartCoroutine(ShareScreenshot());
        }

        private IEnumerator ShareScreenshot()
        {
            // The share button is disabled and the previous result hidden until sharing finishes.
            ShareButtonLabel.text = "Sharing...";
            ShareButton.isEnabled = false;
            ShareResultLabel.gameObject.SetActive(false);

            yield return new WaitForEndOfFrame();

            // Only the first share captures an image. Every UIButton is disabled with a
            // transparent sprite and the effects tweens are frozen at fixed alphas. After another
            // end of frame, the camera named "Camera" is captured and everything is restored.
            if (_shareScreenshot == null)
            {
                UIButton[] buttons = FindObjectsOfType<UIButton>();

                foreach (UIButton button in buttons)
                {
                    button.enabled = false;
                    UISprite sprite = button.GetComponent<UISprite>();

                    if (sprite != null)
                    {
                        sprite.alpha = 0f;
                    }
                }

                EndingEffectsTexture.GetComponent<TweenAlpha>().enabled = false;
                EndingEffectsTexture.alpha = 0.5f;
                EnvironmentEndingEffectsTexture.GetComponent<TweenAlpha>().enabled = false;
                EnvironmentEndingEffectsTexture.alpha = 0.55f;


                yield return new WaitForEndOfFrame();

                Camera cam = GameObject.Find("Camera").GetComponent<Camera>();
                _shareScreenshot = SharingHelper.TakeScreenshot(cam);    

                foreach (UIButton button in buttons)
                {
                    button.enabled = true;
                    UISprite sprite = button.GetComponent<UISprite>();
                    if (sprite != null)
                    {
                        sprite.alpha = 1f;
                    }
                }


                EndingEffectsTexture.GetComponent<TweenAlpha>().enabled = true;
                EnvironmentEndingEffectsTexture.GetComponent<TweenAlpha>().enabled = true;
            }

            bool success = SharingHelper.ShareImage(_shareScreenshot, _shareMessage);

            yield return new WaitForEndOfFrame();

            ShareButton.isEnabled = true;
            ShareButtonLabel.text = "Share";

            // The result text reports success or asks the player to retry, and the button is
            // re-enabled either way.
            string resultMessage = success ? "Screenshot shared!" : "Could not share screenshot, please try again.";
            ShareResultLabel.gameObject.SetActive(true);
            ShareResultLabel.text = resultMessage;
        }

        #region Learn to play

        /// <summary>
        /// Victory leads to the villains scene and defeat to the heroes scene. Disabling the button
        /// stops a second press from starting another fade.
        /// </summary>
        public void LearnToPlayNextScreen()
        {
            string sceneName = _wasVictory ? "LearnToPlayEndGameVillains" : "LearnToPlayEndGameHeroes";

            LearnToPlayNextButton.isEnabled = false;

            StartCoroutine(AnimateLearnToPlayNextScreen(sceneName));
        }

        /// <summary>
        /// Fades every widget under the UIRoot except the environment, ending and ending effects
        /// textures over MusicFadeOutTime. It waits that long, then loads the scene additively.
        /// </summary>
        private IEnumerator AnimateLearnToPlayNextScreen(string scene)
        {
            UIRoot root = UnityEngine.Object.FindObjectOfType<UIRoot>();
            UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();

            TweenParms parms = new TweenParms()
                .Prop("alpha", 0f)
                .Ease(EaseType.EaseInOutCubic);

            foreach (UIWidget widget in widgets)
            {
                if (widget != EnvironmentTexture && widget != EndingTexture && widget != EndingEffectsTexture)
                {
                    HOTween.To(widget, GameConstants.MusicFadeOutTime, parms);
                }
            }

            yield return new WaitForSeconds(GameConstants.MusicFadeOutTime);

            MenuController.PushViewControllerAdditive(scene);

            yield return null;
        }

        #endregion
    }
}

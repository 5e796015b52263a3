// Stand-in for Unity's player: the scenes and prefabs the editor would have saved, as lines that SceneLoader reads.
//   Path: Type Type "text"     an object (root or child) carrying components; "inactive" ("active"); its UILabel's text
//   Path.field = Path|value    wiring the editor made (a reference, a number, a name, a position x,y,z, or null: left empty on purpose)
//   Path.list += Path|N        an entry of a list or array field (or N new children named after it, carrying its type)
//   Path.onClick -> Path.M     an editor-wired EventDelegate calling the public method M of a script on that object
//   Path.onClick -> Path.M(a)  the same, with the argument the editor set (a string)
// Every other public field of a Unity type is filled by SceneLoader as the editor would.
using System.Collections.Generic;

namespace UnityPlayer
{
	public static class SceneTable
	{
		/// <summary>The scene the player opens first, as the PC build does: the main menu.</summary>
		public const string FirstScene = "MainMenu";

		/// <summary>An edition's lines ("first scene/scene"): a build that starts with that first scene saves its scenes
		/// so. The learn-to-play edition's end-game screen shows its learn-to-play panel.</summary>
		public static readonly Dictionary<string, string> Editions = new Dictionary<string, string>
		{
			["LearnToPlayMenu/EndGame"] = "EndGame/LearnToPlayPanel: active",
		};

		public static readonly Dictionary<string, string> Scenes = new Dictionary<string, string>
		{
			["MainMenu"] = @"
				MenuController: MenuController
				MainMenu: UIRoot MainMenuViewController MainMenuKeyboardController
				MainMenu/OptionsPanel: OptionsPanelController inactive
				MainMenu/OptionsButton: UIButton BoxCollider ShowOnClick
				MainMenu/OptionsButton/Label: UILabel ""options""
				MainMenu/OptionsButton.objectToShow = MainMenu/OptionsPanel
				MainMenu/OptionsPanel/CloseOptionsButton: UIButton BoxCollider HideOnClick
				MainMenu/OptionsPanel/CloseOptionsButton/Label: UILabel ""close""
				MainMenu/OptionsPanel/CloseOptionsButton.objectToHide = MainMenu/OptionsPanel
				MainMenu/OptionsPanel/CloseOptionsButton.SupportBackButton = true
				MainMenu.OptionsHideOnClick = MainMenu/OptionsPanel/CloseOptionsButton
				MainMenu/OptionsPanel/NewGameCutsceneCheckbox: OptionsCheckbox UIToggle UIButton BoxCollider
				MainMenu/OptionsPanel/NewGameCutsceneCheckbox/Label: UILabel ""game intro""
				MainMenu/OptionsPanel/NewGameCutsceneCheckbox.PlayerPrefsKey = ShowGameIntro
				MainMenu/OptionsPanel/NewGameCutsceneCheckbox.DefaultValue = true
				MainMenu/OptionsPanel/PageFlipsCheckbox: OptionsCheckbox UIToggle UIButton BoxCollider
				MainMenu/OptionsPanel/PageFlipsCheckbox/Label: UILabel ""page flips""
				MainMenu/OptionsPanel/PageFlipsCheckbox.PlayerPrefsKey = UsePageFlipTransition
				MainMenu/OptionsPanel/PageFlipsCheckbox.DefaultValue = true
				MainMenu/OptionsPanel/AutoDrawCardCheckbox: OptionsCheckbox UIToggle UIButton BoxCollider
				MainMenu/OptionsPanel/AutoDrawCardCheckbox/Label: UILabel ""draw cards automatically""
				MainMenu/OptionsPanel/AutoDrawCardCheckbox.PlayerPrefsKey = AutoDraw
				MainMenu/OptionsPanel/AutoDrawCardCheckbox.DefaultValue = true
				MainMenu/OptionsPanel/FullScreenCheckbox: OptionsCheckbox UIToggle UIButton BoxCollider
				MainMenu/OptionsPanel/FullScreenCheckbox/Label: UILabel ""full screen""
				MainMenu/OptionsPanel/FullScreenCheckbox.PlayerPrefsKey = FullScreen
				MainMenu/OptionsPanel/FullScreenCheckbox.DefaultValue = true
				MainMenu/OptionsPanel/MusicSlider: UISlider OptionsSlider BoxCollider
				MainMenu/OptionsPanel/MusicSlider.PlayerPrefsKey = MusicVolume
				MainMenu/OptionsPanel/MusicSlider.DefaultValue = 1
				MainMenu/OptionsPanel/EffectsSlider: UISlider OptionsSlider BoxCollider
				MainMenu/OptionsPanel/EffectsSlider.PlayerPrefsKey = EffectsVolume
				MainMenu/OptionsPanel/EffectsSlider.DefaultValue = 1
				MainMenu/OptionsPanel/AnimationSlider: UISlider OptionsSlider BoxCollider
				MainMenu/OptionsPanel/AnimationSlider.PlayerPrefsKey = AnimationSpeed
				MainMenu/OptionsPanel/AnimationSlider.DefaultValue = 0.5
				MainMenu/OptionsPanel/CardDisplayTimeSlider: UISlider OptionsSlider BoxCollider
				MainMenu/OptionsPanel/CardDisplayTimeSlider.PlayerPrefsKey = FullCardDuration
				MainMenu/OptionsPanel/CardDisplayTimeSlider.DefaultValue = 0.5
				MainMenu/FeedbackPanel: FeedbackPanelController inactive
				MainMenu/ExpansionInfoPanel: ExpansionInfoPanel inactive
				MainMenu/MultiplayerPublicBetaMessage: inactive
				MainMenu/NewsButton: UIButton inactive
				MainMenu/DebugPanel: inactive
				MainMenu/DebugPanel/DebugURLLabel: UIInput
				MainMenu.DebugURLLabel = MainMenu/DebugPanel/DebugURLLabel
				MainMenu/ContinueButton: UIButton BoxCollider
				MainMenu/ContinueButton/Label: UILabel ""continue""
				MainMenu/NewGameButton: UIButton BoxCollider
				MainMenu/NewGameButton/Label: UILabel ""new game""
				MainMenu/QuitButton: UIButton BoxCollider
				MainMenu/QuitButton/Label: UILabel ""quit""
				MainMenu/TutorialPanel: UIPanel inactive
				MainMenu/TutorialPanel/Label: UILabel ""would you like to learn to play first?""
				MainMenu/TutorialPanel/PlayTutorialButton: UIButton BoxCollider
				MainMenu/TutorialPanel/PlayTutorialButton/Label: UILabel ""play tutorial""
				MainMenu/TutorialPanel/NotNowButton: UIButton BoxCollider
				MainMenu/TutorialPanel/NotNowButton/Label: UILabel ""not now""
				MainMenu/TutorialPanel/NeverButton: UIButton BoxCollider
				MainMenu/TutorialPanel/NeverButton/Label: UILabel ""never""
				MainMenu/ContinueButton.onClick -> MainMenu.ContinuePressed
				MainMenu/NewGameButton.onClick -> MainMenu.NewGamePressed
				MainMenu/QuitButton.onClick -> MainMenu.Quit
				MainMenu/TutorialPanel/PlayTutorialButton.onClick -> MainMenu.PlayTutorialPressed
				MainMenu/TutorialPanel/NotNowButton.onClick -> MainMenu.TutorialNotNowPressed
				MainMenu/TutorialPanel/NeverButton.onClick -> MainMenu.TutorialNeverPressed
				DLCManager: DLCManager
				MainMenu/StoreButton: UIButton BoxCollider
				MainMenu/StoreButton/Label: UILabel ""expansion packs""
				MainMenu/StoreButton.onClick -> MenuController.PushViewController(DLCStore)
				MainMenu/PeriodicalGameButton: UIButton BoxCollider
				MainMenu/PeriodicalGameButton/PeriodicalGameButtonLabel: UILabel ""weekly one-shots""
				MainMenu.PeriodicalGameButtonLabel = MainMenu/PeriodicalGameButton/PeriodicalGameButtonLabel
				MainMenu/PeriodicalGameButton.onClick -> MenuController.PushViewController(PeriodicalGames)
				MainMenu/MultiplayerButton: UIButton BoxCollider
				MainMenu/MultiplayerButton/Label: UILabel ""multiplayer""
				MainMenu/MultiplayerButton.onClick -> MenuController.PushViewController(MultiplayerMenu)
				MainMenu/BuyFullGameButton: UIButton BoxCollider UIBuyFullGameButton
				MainMenu/BuyFullGameButton/Label: UILabel ""buy the full game""
				MainMenu/NewsButton/NewsButtonLabel: UILabel
				MainMenu.NewsButtonLabel = MainMenu/NewsButton/NewsButtonLabel
				MainMenu/NewsButton.onClick -> MainMenu.NewsActionPressed
				MainMenu/NextNewsButton: UIButton BoxCollider
				MainMenu/NextNewsButton/Label: UILabel ""next""
				MainMenu/NextNewsButton.onClick -> MainMenu.NextNewsPressed
				MainMenu/NewsWebPanel: UIWebViewPanel inactive
				MainMenu/NewsWebPanel/CloseWebButton: UIButton BoxCollider
				MainMenu/NewsWebPanel/CloseWebButton/Label: UILabel ""close""
				MainMenu/NewsWebPanel/CloseWebButton.onClick -> MainMenu/NewsWebPanel.CloseWebView
				MainMenu/FeedbackButton: UIButton BoxCollider
				MainMenu/FeedbackButton/Label: UILabel ""feedback""
				MainMenu/FeedbackButton.onClick -> MainMenu.ShowFeedbackPanel
				MainMenu/FeedbackPanel/TitleLabel: UILabel ""send feedback""
				MainMenu/FeedbackPanel/TrelloNameInput: UIInput BoxCollider
				MainMenu/FeedbackPanel/SubjectInput: UIInput BoxCollider
				MainMenu/FeedbackPanel/DescriptionInput: UIInput BoxCollider
				MainMenu/FeedbackPanel/BugCheckbox: UIToggle BoxCollider
				MainMenu/FeedbackPanel/FeatureCheckbox: UIToggle BoxCollider
				MainMenu/FeedbackPanel/StatusLabel: UILabel
				MainMenu/FeedbackPanel/SendButton: UIButton BoxCollider
				MainMenu/FeedbackPanel/SendButton/SendButtonLabel: UILabel ""Send""
				MainMenu/FeedbackPanel/ViewCardButton: UIOpenURL UIButton BoxCollider
				MainMenu/FeedbackPanel/ViewCardButton/Label: UILabel ""view card""
				MainMenu/FeedbackPanel/CloseButton: UIButton BoxCollider HideOnClick
				MainMenu/FeedbackPanel/CloseButton/Label: UILabel ""close""
				MainMenu/FeedbackPanel.SendButtonLabel = MainMenu/FeedbackPanel/SendButton/SendButtonLabel
				MainMenu/FeedbackPanel/CloseButton.objectToHide = MainMenu/FeedbackPanel
				MainMenu/FeedbackPanel/SendButton.onClick -> MainMenu/FeedbackPanel.SendPressed
				MainMenu/DeckBrowserButton: UIButton BoxCollider
				MainMenu/DeckBrowserButton/Label: UILabel ""deck browser""
				MainMenu/DeckBrowserButton.onClick -> MenuController.PushViewController(DeckBrowserMenu)
				MainMenu/HelpButton: UIButton BoxCollider
				MainMenu/HelpButton/Label: UILabel ""help""
				MainMenu/HelpButton.onClick -> MenuController.PushViewController(Help)
				MainMenu/LearnToPlayButton: UIButton BoxCollider
				MainMenu/LearnToPlayButton/Label: UILabel ""learn to play""
				MainMenu/LearnToPlayButton.onClick -> MenuController.PushViewController(LearnToPlayMenu)
				MainMenu/InviteButton: UIButton BoxCollider
				MainMenu/InviteButton/Label: UILabel ""invite friends""
				MainMenu/InviteButton.onClick -> MainMenu.FacebookInvitePressed
				MainMenu/EmailButton: UIButton BoxCollider EmailFeedback
				MainMenu/EmailButton/Label: UILabel ""email us""
			",
			["PeriodicalGames"] = @"
				MenuController: MenuController
				PeriodicalGamesRoot: UIRoot
				PeriodicalGamesRoot/BackButton: UIButton BoxCollider BackButton
				PeriodicalGamesRoot/BackButton/Label: UILabel ""back""
				PeriodicalGamesRoot/BackButton.onClick -> MenuController.PopViewController
				PeriodicalGamesRoot/SelectedPeriodicalView: PeriodicalView
				PeriodicalGamesRoot/HeroGrid: UIGrid
				PeriodicalGamesRoot/LoadingPanel: UIPanel inactive
				PeriodicalGamesRoot/LoadingPanel/Label: UILabel ""loading...""
				PeriodicalGamesViewController: PeriodicalGamesViewController AudioListener
				PeriodicalGamesViewController.SelectedPeriodicalView = PeriodicalGamesRoot/SelectedPeriodicalView
				PeriodicalGamesViewController.ComicTransform = PeriodicalGamesRoot/SelectedPeriodicalView
				PeriodicalGamesViewController.HeroGrid = PeriodicalGamesRoot/HeroGrid
				PeriodicalGamesViewController.LoadingPanel = PeriodicalGamesRoot/LoadingPanel
			" + Buttons("PeriodicalGamesRoot", "PeriodicalGamesViewController", true, "NewerButton newer ShowNewer", "OlderButton older ShowOlder",
				"PlayLocalButton play PlayLocal", "PlayOnlineQuickButton quick_play_online PlayOnlineQuick", "PlayOnlineCustomButton custom_game_online PlayOnlineCustom",
				"GetExpansionsButton get_expansion_packs ShowDLCStore", "ToggleAwardDisplayButton local_/_online_award ToggleAwardDisplay")
				+ "PeriodicalGamesRoot/ToggleAwardDisplayButton: inactive\n",
			["MultiplayerMenu"] = @"
				MenuController: MenuController
				MultiplayerManager: MultiplayerManager
				MultiplayerMenu: UIRoot MultiplayerMenuViewController
				MultiplayerMenu/BackButton: UIButton BoxCollider BackButton
				MultiplayerMenu/BackButton/Label: UILabel ""back""
				MultiplayerMenu/BackButton.onClick -> MenuController.PopViewController
				MultiplayerMenu/StatusLabel: UILabel
				MultiplayerMenu/ConnectingPanel: UIPanel
				MultiplayerMenu/ConnectingPanel/Label: UILabel ""connecting...""
				MultiplayerMenu/ConnectedPanel: UIPanel
				MultiplayerMenu/ConnectedPanel/GameListScrollView: UIScrollView UIPanel
				MultiplayerMenu/ConnectedPanel/GameListScrollView/GameListGrid: UIGrid
				MultiplayerMenu/JoiningPanel: UIPanel
				MultiplayerMenu/JoiningPanel/JoiningLabel: UILabel
				MultiplayerMenu/ErrorPanel: UIPanel inactive
				MultiplayerMenu/ErrorPanel/ErrorMessageLabel: UILabel
				MultiplayerMenu/ErrorPanel/ErrorDetailsLabel: UILabel
				MultiplayerMenu/ErrorPanel/CloseErrorButton: UIButton BoxCollider HideOnClick
				MultiplayerMenu/ErrorPanel/CloseErrorButton/Label: UILabel ""ok""
				MultiplayerMenu/ErrorPanel/CloseErrorButton.objectToHide = MultiplayerMenu/ErrorPanel
				MultiplayerMenu/FindGamePanel: UIPanel inactive
				MultiplayerMenu/FindGamePanel/RoomNameTextBox: UIInput
				MultiplayerMenu/FindGamePanel/FindGameErrorLabel: UILabel
				MultiplayerMenu/DisconnectionPanel: UIPanel
				MultiplayerMenu/DisconnectionPanel/Label: UILabel ""disconnected""
				MultiplayerMenu/RejoinGamePanel: UIPanel inactive
				MultiplayerMenu/RejoinGamePanel/RejoinGameEntryParent: UIWidget
				MultiplayerMenu/PlayerNameEditPanel: UIPanel inactive
				MultiplayerMenu/PlayerNameEditPanel/PlayerNameTextBox: UIInput
				MultiplayerMenu/MultiplayerSettingsDialog: UIMultiplayerSettingsDialog inactive
				MultiplayerMenu/HelpPanelContainer: UIPanel inactive
				MultiplayerMenu/HelpPanelContainer/HelpPanel: HelpPanel
				MultiplayerMenu/PeriodicalGameContainer: UIWidget inactive
				MultiplayerMenu/PeriodicalGameContainer/PeriodicalGameView: PeriodicalView
				MultiplayerMenu/BetaFeedbackPanel: inactive
				MultiplayerMenu.ConnectingPanel = MultiplayerMenu/ConnectingPanel
				MultiplayerMenu.GameListScrollView = MultiplayerMenu/ConnectedPanel/GameListScrollView
				MultiplayerMenu.GameListGrid = MultiplayerMenu/ConnectedPanel/GameListScrollView/GameListGrid
				MultiplayerMenu.JoiningLabel = MultiplayerMenu/JoiningPanel/JoiningLabel
				MultiplayerMenu.ErrorMessageLabel = MultiplayerMenu/ErrorPanel/ErrorMessageLabel
				MultiplayerMenu.ErrorDetailsLabel = MultiplayerMenu/ErrorPanel/ErrorDetailsLabel
				MultiplayerMenu.RoomNameTextBox = MultiplayerMenu/FindGamePanel/RoomNameTextBox
				MultiplayerMenu.FindGameErrorLabel = MultiplayerMenu/FindGamePanel/FindGameErrorLabel
				MultiplayerMenu.RejoinGameEntryParent = MultiplayerMenu/RejoinGamePanel/RejoinGameEntryParent
				MultiplayerMenu.PlayerNameTextBox = MultiplayerMenu/PlayerNameEditPanel/PlayerNameTextBox
				MultiplayerMenu.HelpPanel = MultiplayerMenu/HelpPanelContainer/HelpPanel
				MultiplayerMenu.PeriodicalGameView = MultiplayerMenu/PeriodicalGameContainer/PeriodicalGameView
				MultiplayerMenu/FindGamePanel/RoomNameTextBox.onSubmit -> MultiplayerMenu.JoinNamedGame
				MultiplayerMenu/PlayerNameEditPanel/PlayerNameTextBox.onSubmit -> MultiplayerMenu.PlayerNameChanged
				MultiplayerMenu/MultiplayerSettingsDialog/AutoDrawToggle: UIToggle UIButton BoxCollider
				MultiplayerMenu/MultiplayerSettingsDialog/AutoDrawToggle/Label: UILabel ""auto draw""
				MultiplayerMenu/MultiplayerSettingsDialog/OpenHandsToggle: UIToggle UIButton BoxCollider
				MultiplayerMenu/MultiplayerSettingsDialog/OpenHandsToggle/Label: UILabel ""open hands""
				MultiplayerMenu/MultiplayerSettingsDialog/CreateGameButton: UIButton BoxCollider
				MultiplayerMenu/MultiplayerSettingsDialog/CreateGameButton/Label: UILabel ""create game""
				MultiplayerMenu/MultiplayerSettingsDialog/CreateGameButton.onClick -> MultiplayerMenu.CreateCustomGame
				MultiplayerMenu/GooglePlayGameServicePanel: GooglePlayGameServicePanel inactive
				MultiplayerMenu/GooglePlayGameServicePanel/LoginButton: UIButton BoxCollider
				MultiplayerMenu/GooglePlayGameServicePanel/LoginButton/Label: UILabel ""sign in""
				MultiplayerMenu/GooglePlayGameServicePanel/LoginButton.onClick -> MultiplayerMenu/GooglePlayGameServicePanel.Authenticate
				MultiplayerMenu/GameCenterServicePanel: GameCenterServicePanel inactive
				MultiplayerMenu/AmazonGameCircleServicePanel: AmazonGameCircleServicePanel inactive
				MultiplayerMenu/SteamServicePanel: SteamServicePanel inactive
			" + Buttons("MultiplayerMenu/ConnectedPanel", "MultiplayerMenu", false, "QuickPlayButton quick_play QuickPlay", "FindGameButton find_game FindGame",
				"CustomGameButton custom_game CustomGame", "QuickPlayPeriodicalButton weekly_one-shot QuickPlayPeriodicalGame")
				+ Buttons("MultiplayerMenu/FindGamePanel", "MultiplayerMenu", false, "JoinButton join JoinNamedGame")
				+ Buttons("MultiplayerMenu/RejoinGamePanel", "MultiplayerMenu", false, "RejoinButton rejoin RejoinGame", "AbandonButton abandon AbandonRejoinGame"),
			["DLCStore"] = @"
				MenuController: MenuController
				DLCStore: UIRoot DLCStoreViewController
				DLCStore/BackButton: UIButton BoxCollider BackButton
				DLCStore/BackButton/Label: UILabel ""back""
				DLCStore/BackButton.onClick -> MenuController.PopViewController
				DLCStore/ProductScrollView: UIPanel UIScrollView
				DLCStore/ProductScrollView/Grid: UIGrid
				DLCStore/TitleLabel: UILabel
				DLCStore/DescriptionLabel: UILabel
				DLCStore/PriceLabel: UILabel
				DLCStore/SizeLabel: UILabel
				DLCStore/StatusLabel: UILabel
				DLCStore/BuyButton: UIButton BoxCollider
				DLCStore/BuyButton/BuyButtonLabel: UILabel
				DLCStore/RestorePurchasesButton: UIButton BoxCollider
				DLCStore/RestorePurchasesButton/Label: UILabel ""restore purchases""
				DLCStore/ConfirmationPanel: UIPanel inactive
				DLCStore/ConfirmationPanel/ConfirmationLabel: UILabel
				DLCStore/ConfirmationPanel/ConfirmBuyButton: UIButton BoxCollider
				DLCStore/ConfirmationPanel/ConfirmBuyButton/Label: UILabel ""buy""
				DLCStore/ErrorPanel: UIPanel inactive
				DLCStore/ErrorPanel/ErrorLabel: UILabel
				DLCStore.Grid = DLCStore/ProductScrollView/Grid
				DLCStore.BuyButtonLabel = DLCStore/BuyButton/BuyButtonLabel
				DLCStore.ConfirmationLabel = DLCStore/ConfirmationPanel/ConfirmationLabel
				DLCStore.ErrorLabel = DLCStore/ErrorPanel/ErrorLabel
				DLCStore/BuyButton.onClick -> DLCStore.Buy
				DLCStore/RestorePurchasesButton.onClick -> DLCStore.RestorePurchases
				DLCStore/ConfirmationPanel/ConfirmBuyButton.onClick -> DLCStore.ConfirmBuy
			",
			["DeckBrowserMenu"] = @"
				MenuController: MenuController
				DeckBrowserMenu: UIRoot DeckBrowserMenuViewController DeckBrowserMenuKeyboardController
				DeckBrowserMenu/ScrollView: UIScrollView UIPanel
				DeckBrowserMenu/ScrollView/Grid: UIGrid
				DeckBrowserMenu/BackButton: UIButton BoxCollider BackButton
				DeckBrowserMenu/BackButton/Label: UILabel ""back""
				DeckBrowserMenu/BackButton.onClick -> MenuController.PopViewController
			",
			["DeckBrowserDetail"] = @"
				MenuController: MenuController
				DeckBrowserDetail: UIRoot DeckBrowserDetailViewController DeckBrowserDetailKeyboardController
				DeckBrowserDetail/TextPanel: UIPanel
				DeckBrowserDetail/TextPanel/TextScrollView: UIScrollView
				DeckBrowserDetail/TextPanel/NameLabel: UILabel
				DeckBrowserDetail/TextPanel/VitalsLabel: UILabel
				DeckBrowserDetail/TextPanel/BioLabel: UILabel
				DeckBrowserDetail/CardsPanel: UIPanel inactive
				DeckBrowserDetail/CardsPanel/CardLocation: UICardLocation UIWidget UIDepthManagedDragDropContainer
				DeckBrowserDetail/ToggleButton: UIButton BoxCollider
				DeckBrowserDetail/ToggleButton/ToggleButtonLabel: UILabel ""Show Cards""
				DeckBrowserDetail/PreviousButton: UIButton BoxCollider
				DeckBrowserDetail/PreviousButton/PreviousButtonLabel: UILabel ""previous""
				DeckBrowserDetail/NextButton: UIButton BoxCollider
				DeckBrowserDetail/NextButton/NextButtonLabel: UILabel ""next""
				DeckBrowserDetail/VariantsButton: UIButton BoxCollider
				DeckBrowserDetail/VariantsButton/Label: UILabel ""variants""
				DeckBrowserDetail/BackButton: UIButton BoxCollider BackButton
				DeckBrowserDetail/BackButton/Label: UILabel ""back""
				DeckBrowserDetail.ToggleButtonLabel = DeckBrowserDetail/ToggleButton/ToggleButtonLabel
				DeckBrowserDetail.NextButtonLabel = DeckBrowserDetail/NextButton/NextButtonLabel
				DeckBrowserDetail.PreviousButtonLabel = DeckBrowserDetail/PreviousButton/PreviousButtonLabel
				DeckBrowserDetail.VariantsButton = DeckBrowserDetail/VariantsButton
				DeckBrowserDetail/ToggleButton.onClick -> DeckBrowserDetail.ToggleShowingCards
				DeckBrowserDetail/PreviousButton.onClick -> DeckBrowserDetail.ShowPreviousDeck
				DeckBrowserDetail/NextButton.onClick -> DeckBrowserDetail.ShowNextDeck
				DeckBrowserDetail/VariantsButton.onClick -> DeckBrowserDetail.VariantsPressed
				DeckBrowserDetail/BackButton.onClick -> MenuController.PopViewController
			",
			["Help"] = @"
				MenuController: MenuController
				HelpRoot: UIRoot HelpViewController HelpKeyboardController
				HelpRoot/HelpPanel: HelpPanel
				HelpRoot/HelpPanel/PageSprite: UISprite
				HelpRoot/HelpPanel/CategoryLabel: UILabel
				HelpRoot/RulesButton: UIButton BoxCollider HelpNavigationButton
				HelpRoot/RulesButton/Label: UILabel ""rules""
				HelpRoot/RulesButton.SectionID = rules
				HelpRoot/GameplayButton: UIButton BoxCollider HelpNavigationButton
				HelpRoot/GameplayButton/Label: UILabel ""gameplay""
				HelpRoot/GameplayButton.SectionID = gameplay
				HelpRoot/PreviousPageButton: UIButton BoxCollider
				HelpRoot/PreviousPageButton/Label: UILabel ""previous page""
				HelpRoot/NextPageButton: UIButton BoxCollider
				HelpRoot/NextPageButton/Label: UILabel ""next page""
				HelpRoot/PlayTutorialButton: UIButton BoxCollider
				HelpRoot/PlayTutorialButton/Label: UILabel ""play the tutorial""
				HelpRoot/BackButton: UIButton BoxCollider BackButton
				HelpRoot/BackButton/Label: UILabel ""back""
				HelpRoot/PreviousPageButton.onClick -> HelpRoot/HelpPanel.ShowPreviousPage
				HelpRoot/NextPageButton.onClick -> HelpRoot/HelpPanel.ShowNextPage
				HelpRoot/PlayTutorialButton.onClick -> HelpRoot.PlayTutorial
				HelpRoot/BackButton.onClick -> MenuController.PopViewController
			",
			["LearnToPlayMenu"] = @"
				MenuController: MenuController
				LearnToPlayMenuRoot: UIRoot LearnToPlayMenuViewController
				LearnToPlayMenuRoot/MainPanel: UIPanel
				LearnToPlayMenuRoot/MainPanel/PlayTutorialButton: UIButton BoxCollider
				LearnToPlayMenuRoot/MainPanel/PlayTutorialButton/Label: UILabel ""learn to play""
				LearnToPlayMenuRoot/MainPanel/QuitButton: UIButton BoxCollider
				LearnToPlayMenuRoot/MainPanel/QuitButton/Label: UILabel ""quit""
				LearnToPlayMenuRoot/ContinueGamePanel: UIPanel inactive
				LearnToPlayMenuRoot/ContinueGamePanel/Label: UILabel ""continue your saved game?""
				LearnToPlayMenuRoot/ContinueGamePanel/ContinueButton: UIButton BoxCollider
				LearnToPlayMenuRoot/ContinueGamePanel/ContinueButton/Label: UILabel ""continue""
				LearnToPlayMenuRoot/ContinueGamePanel/DoNotContinueButton: UIButton BoxCollider
				LearnToPlayMenuRoot/ContinueGamePanel/DoNotContinueButton/Label: UILabel ""start over""
				LearnToPlayMenuRoot/NoTutorialPanel: UIPanel inactive
				LearnToPlayMenuRoot/NoTutorialPanel/TutorialButton: UIButton BoxCollider
				LearnToPlayMenuRoot/NoTutorialPanel/TutorialButton/Label: UILabel ""play the tutorial again""
				LearnToPlayMenuRoot/NoTutorialPanel/FreestyleButton: UIButton BoxCollider
				LearnToPlayMenuRoot/NoTutorialPanel/FreestyleButton/Label: UILabel ""play without the tutorial""
				LearnToPlayMenuRoot/MainPanel/PlayTutorialButton.onClick -> LearnToPlayMenuRoot.PlayTutorialPressed
				LearnToPlayMenuRoot/MainPanel/QuitButton.onClick -> LearnToPlayMenuRoot.Quit
				LearnToPlayMenuRoot/MainPanel/TrailerButton: UIButton BoxCollider
				LearnToPlayMenuRoot/MainPanel/TrailerButton/Label: UILabel ""watch the trailer""
				LearnToPlayMenuRoot/MainPanel/TrailerButton.onClick -> MenuController.PushViewController(LearnToPlayTrailer)
				LearnToPlayMenuRoot/ContinueGamePanel/ContinueButton.onClick -> LearnToPlayMenuRoot.ContinueGame
				LearnToPlayMenuRoot/ContinueGamePanel/DoNotContinueButton.onClick -> LearnToPlayMenuRoot.DoNotContinue
				LearnToPlayMenuRoot/NoTutorialPanel/TutorialButton.onClick -> LearnToPlayMenuRoot.StartTutorial
				LearnToPlayMenuRoot/NoTutorialPanel/FreestyleButton.onClick -> LearnToPlayMenuRoot.StartFreestyle
			",
			["LearnToPlayTrailer"] = @"
				MenuController: MenuController
				LearnToPlayTrailer: UIRoot LearnToPlayTrailerViewController AudioSource
				LearnToPlayTrailer/BackButton: UIButton BoxCollider BackButton
				LearnToPlayTrailer/BackButton/Label: UILabel ""back""
				LearnToPlayTrailer.MovieAudio = LearnToPlayTrailer
				LearnToPlayTrailer/BackButton.onClick -> LearnToPlayTrailer.StopMovie
				LearnToPlayTrailer/BackButton.onClick -> MenuController.PopViewController
			",
			["LearnToPlayEndGameVillains"] = LearnToPlayEndGame("you won! more villains wait for you in the full game."),
			["LearnToPlayEndGameHeroes"] = LearnToPlayEndGame("the villain won this time. more heroes wait for you in the full game."),
			["SplashScreen"] = @"
				SplashScreen: UIRoot SplashScreenView
				SplashScreen/StatusLabel: UILabel
				SplashScreen/DownloadPanel: UIPanel inactive
				SplashScreen/DownloadPanel/RetryButton: UIButton BoxCollider
				SplashScreen/DownloadPanel/RetryButton/Label: UILabel ""retry""
				SplashScreen/LicenseErrorPanel: UIPanel inactive
				SplashScreen/LicenseErrorPanel/LicenseErrorLabel: UILabel ""the licence could not be checked. please try again, or get the game from the store.""
				SplashScreen/LicenseErrorPanel/LicenseRetryButton: UIButton BoxCollider
				SplashScreen/LicenseErrorPanel/LicenseRetryButton/Label: UILabel ""retry""
				SplashScreen/LicenseErrorPanel/StoreButton: UIButton BoxCollider
				SplashScreen/LicenseErrorPanel/StoreButton/LicenseStoreButtonLabel: UILabel ""store""
				SplashScreen/googleAnalytics: GoogleAnalyticsV4
				SplashScreen.LicenseStoreButtonLabel = SplashScreen/LicenseErrorPanel/StoreButton/LicenseStoreButtonLabel
				SplashScreen.LicenseErrorLabel = SplashScreen/LicenseErrorPanel/LicenseErrorLabel
				SplashScreen.LicenseRetryButton = SplashScreen/LicenseErrorPanel/LicenseRetryButton
				SplashScreen.RetryButton = SplashScreen/DownloadPanel/RetryButton
				SplashScreen/DownloadPanel/RetryButton.onClick -> SplashScreen.RetryDownload
				SplashScreen/LicenseErrorPanel/LicenseRetryButton.onClick -> SplashScreen.RetryLicenseCheck
				SplashScreen/LicenseErrorPanel/StoreButton.onClick -> SplashScreen.VisitStoreLink
			",
			["DemoMenu"] = @"
				MenuController: MenuController
				DemoMenu: UIRoot DemoMenuViewController
				DemoMenu/DurationLabel: UILabel ""demo minutes:""
				DemoMenu/DemoDurationLabel: UILabel
				DemoMenu/IncreaseDurationButton: UIButton BoxCollider
				DemoMenu/IncreaseDurationButton/Label: UILabel ""+""
				DemoMenu/DecreaseDurationButton: UIButton BoxCollider
				DemoMenu/DecreaseDurationButton/Label: UILabel ""-""
				DemoMenu/PlayTutorialButton: UIButton BoxCollider
				DemoMenu/PlayTutorialButton/Label: UILabel ""play the tutorial""
				DemoMenu/PlayFixedDemoButton: UIButton BoxCollider
				DemoMenu/PlayFixedDemoButton/Label: UILabel ""play the demo game""
				DemoMenu/IncreaseDurationButton.onClick -> DemoMenu.IncreaseDemoDurationPressed
				DemoMenu/DecreaseDurationButton.onClick -> DemoMenu.DecreaseDemoDurationPressed
				DemoMenu/PlayTutorialButton.onClick -> DemoMenu.PlayTutorialPressed
				DemoMenu/PlayFixedDemoButton.onClick -> DemoMenu.PlayFixedDemoPressed
			",
			["DemoLoading"] = @"
				DemoLoading: UIRoot LoadingViewController
				DemoLoading/Label: UILabel ""loading...""
			",
			["CardTesting"] = @"
				CardTesting: UIRoot CardTestingViewController
				CardTesting/parentPanel: UIPanel UIDepthManagedDragDropContainer
				CardTesting/smallParentPanel: UIPanel
				CardTesting/identifierInput: UIInput BoxCollider
				CardTesting/scaleSlider: UISlider
				CardTesting/CreateButton: UIButton BoxCollider
				CardTesting/CreateButton/Label: UILabel ""create""
				CardTesting/RandomButton: UIButton BoxCollider
				CardTesting/RandomButton/Label: UILabel ""random card""
				CardTesting/RandomCharacterButton: UIButton BoxCollider
				CardTesting/RandomCharacterButton/Label: UILabel ""random character""
				CardTesting/identifierInput.onSubmit -> CardTesting.CreateCard
				CardTesting/scaleSlider.onChange -> CardTesting.ScaleChanged
				CardTesting/CreateButton.onClick -> CardTesting.CreateCard
				CardTesting/RandomButton.onClick -> CardTesting.RandomCard
				CardTesting/RandomCharacterButton.onClick -> CardTesting.RandomCharacterCard
			",
			["SetupGame"] = @"
				GameSetupRoot: UIRoot GameSetupKeyboardController GameSetupViewController
				NewGameData: NewGameDataContainer
				GameSetupRoot/FullCardPanel: UIFullCardPanel
				GameSetupRoot/VariantInfoPanel: VariantInfoPanel inactive
				GameSetupRoot/VariantInfoPanel/DescriptionLabel: UILabel ""this variant is locked: a game that meets its unlock condition unlocks it.""
				GameSetupRoot/VariantInfoPanel/CloseVariantInfoButton: UIButton BoxCollider HideOnClick
				GameSetupRoot/VariantInfoPanel/CloseVariantInfoButton/Label: UILabel ""close""
				GameSetupRoot/VariantInfoPanel/CloseVariantInfoButton.objectToHide = GameSetupRoot/VariantInfoPanel
				GameSetupRoot/AdvancedCheckbox: UIToggle UIButton BoxCollider
				GameSetupRoot/AdvancedCheckbox/Label: UILabel ""advanced""
				GameSetupRoot/AdvancedCheckbox.onChange -> GameSetupRoot.ToggleAdvanced
				GameSetupRoot/AvailableVillainsArea: AvailableDecksArea UIWidget GameSetupDropHandler
				GameSetupRoot/AvailableHeroesArea: AvailableDecksArea UIWidget GameSetupDropHandler
				GameSetupRoot/AvailableEnvironmentsArea: AvailableDecksArea UIWidget GameSetupDropHandler
				GameSetupRoot/SelectedVillainArea: DeckSelectionArea UIButton GameSetupDropHandler
				GameSetupRoot/SelectedHeroesArea: DeckSelectionArea UIButton GameSetupDropHandler
				GameSetupRoot/SelectedEnvironmentArea: DeckSelectionArea UIButton GameSetupDropHandler
				GameSetupRoot/AvailableVillainsArea.localPosition = 0,300,0
				GameSetupRoot/AvailableEnvironmentsArea.localPosition = 0,-300,0
				GameSetupRoot/SelectedVillainArea.localPosition = 800,300,0
				GameSetupRoot/SelectedHeroesArea.localPosition = 800,0,0
				GameSetupRoot/SelectedEnvironmentArea.localPosition = 800,-300,0
				GameSetupRoot/FightButton.localPosition = 800,-500,0
				GameSetupRoot/FightButton: UIButton BoxCollider
				GameSetupRoot/FightButton/FightButtonLabel: UILabel ""fight!""
				GameSetupRoot/RandomButton: UIButton BoxCollider
				GameSetupRoot/RandomButton/Label: UILabel ""random""
				GameSetupRoot/ErrorLabel: UILabel inactive
				GameSetupRoot/FixedScenarioTitleLabel: UILabel inactive
				GameSetupRoot/MultiplayerInfoContainer: UIWidget inactive
				MenuController: MenuController
				GameSetupRoot/BackButton: UIButton BoxCollider BackButton
				GameSetupRoot/BackButton/Label: UILabel ""back""
				GameSetupRoot/BackButton.onClick -> MenuController.PopViewController
				GameSetupRoot/MultiplayerInfoContainer/RoomNameLabel: UILabel
				GameSetupRoot/MultiplayerInfoContainer/PlayerGrid: UIGrid
				GameSetupRoot/MultiplayerInfoContainer/ReadyButton: UIButton BoxCollider
				GameSetupRoot/MultiplayerInfoContainer/ReadyButton/ReadyButtonLabel: UILabel ""ready!""
				GameSetupRoot.RoomNameLabel = GameSetupRoot/MultiplayerInfoContainer/RoomNameLabel
				GameSetupRoot.PlayerGrid = GameSetupRoot/MultiplayerInfoContainer/PlayerGrid
				GameSetupRoot.ReadyButton = GameSetupRoot/MultiplayerInfoContainer/ReadyButton
				GameSetupRoot.ReadyButtonLabel = GameSetupRoot/MultiplayerInfoContainer/ReadyButton/ReadyButtonLabel
				GameSetupRoot/MultiplayerInfoContainer/ReadyButton.onClick -> GameSetupRoot.FightClick
				GameSetupRoot/MultiplayerInfoContainer/RequiredExpansions: RequiredExpansionsUpdater
				GameSetupRoot/MultiplayerInfoContainer/RequiredExpansions/specialMessage: UILabel
				GameSetupRoot/MultiplayerInfoContainer/ChatButton: UITextChatButton UIButton BoxCollider
				GameSetupRoot/MultiplayerInfoContainer/ChatButton/UnreadLabel: UILabel
				GameSetupRoot/MultiplayerInfoContainer/ChatWindow: UIPanel
				GameSetupRoot/MultiplayerInfoContainer/ChatWindow/ChatLogLabel: UILabel
				GameSetupRoot/MultiplayerInfoContainer/ChatWindow/ChatInput: UIInput
				GameSetupRoot/MultiplayerInfoContainer/ChatButton.ChatWindow = GameSetupRoot/MultiplayerInfoContainer/ChatWindow
				GameSetupRoot/MultiplayerInfoContainer/ChatButton.ChatLogLabel = GameSetupRoot/MultiplayerInfoContainer/ChatWindow/ChatLogLabel
				GameSetupRoot/MultiplayerInfoContainer/ChatButton.ChatInput = GameSetupRoot/MultiplayerInfoContainer/ChatWindow/ChatInput
				GameSetupRoot.FightButtonLabel = GameSetupRoot/FightButton/FightButtonLabel
				GameSetupRoot/FightButton.onClick -> GameSetupRoot.FightClick
				GameSetupRoot/RandomButton.onClick -> GameSetupRoot.RandomClick
				GameSetupRoot/AvailableVillainsArea.SelectionArea = GameSetupRoot/SelectedVillainArea
				GameSetupRoot/AvailableHeroesArea.SelectionArea = GameSetupRoot/SelectedHeroesArea
				GameSetupRoot/AvailableEnvironmentsArea.SelectionArea = GameSetupRoot/SelectedEnvironmentArea
				GameSetupRoot/AvailableVillainsArea.IsInAvailableArea = true
				GameSetupRoot/AvailableHeroesArea.IsInAvailableArea = true
				GameSetupRoot/AvailableEnvironmentsArea.IsInAvailableArea = true
				GameSetupRoot/SelectedVillainArea.SourceArea = GameSetupRoot/AvailableVillainsArea
				GameSetupRoot/SelectedHeroesArea.SourceArea = GameSetupRoot/AvailableHeroesArea
				GameSetupRoot/SelectedEnvironmentArea.SourceArea = GameSetupRoot/AvailableEnvironmentsArea
				GameSetupRoot/SelectedVillainArea.AvailableArea = GameSetupRoot/AvailableVillainsArea
				GameSetupRoot/SelectedHeroesArea.AvailableArea = GameSetupRoot/AvailableHeroesArea
				GameSetupRoot/SelectedEnvironmentArea.AvailableArea = GameSetupRoot/AvailableEnvironmentsArea
				GameSetupRoot/SelectedVillainArea.MaxItems = 1
				GameSetupRoot/SelectedHeroesArea.MaxItems = 5
				GameSetupRoot/SelectedEnvironmentArea.MaxItems = 1
				GameSetupRoot/AvailableVillainsArea.OtherAreas += GameSetupRoot/AvailableHeroesArea
				GameSetupRoot/AvailableVillainsArea.OtherAreas += GameSetupRoot/AvailableEnvironmentsArea
				GameSetupRoot/AvailableHeroesArea.OtherAreas += GameSetupRoot/AvailableVillainsArea
				GameSetupRoot/AvailableHeroesArea.OtherAreas += GameSetupRoot/AvailableEnvironmentsArea
				GameSetupRoot/AvailableEnvironmentsArea.OtherAreas += GameSetupRoot/AvailableVillainsArea
				GameSetupRoot/AvailableEnvironmentsArea.OtherAreas += GameSetupRoot/AvailableHeroesArea
			",
			["GameIntro"] = @"
				GameIntroRoot: UIRoot GameIntroViewController
				GameIntroRoot/BookController: BookController
				GameIntroRoot/StartGameButton: UIButton BoxCollider inactive
				GameIntroRoot/StartGameButton/Label: UILabel ""start game""
				GameIntroRoot/StartGameButton.onClick -> GameIntroRoot.StartGame
			",
			["Loading"] = @"
				Loading: UIRoot LoadingViewController
				Loading/Label: UILabel ""loading...""
			",
			["GameView"] = @"
				GameActionFactory: UIGameActionFactory AudioSource UIActivateAbilityAction UIBulkMakeTargetsAction UIBulkMoveCardsAction UIBulkRemoveTargetsAction UICancelAction UIChangeActionRespondersAction
				GameActionFactory: UIChangeDamageTypeAction UIChangeMaximumHPAction UIDealDamageAction UIDestroyCardAction UIDiscardCardAction UIDrawCardAction UIFlipCardAction UIGainHPAction
				GameActionFactory: UIGameOverAction UIImmediatelyEndTurnAction UIImmuneToDamageAction UIIncreaseDamageAction UIIncreaseHPGainAction UIIncreasePhaseActionCountAction UIMakeDamageIrreducibleAction UIMakeDecisionAction
				GameActionFactory: UIMakeDecisionsAction UIMakeTargetAction UIMessageAction UIMoveCardAction UIPhaseChangeAction UIPlayCardAction UIPreventPhaseAction UIRedirectDamageAction
				GameActionFactory: UIReduceDamageAction UIReducePhaseActionCountAction UIRemoveTargetAction UIRevealCardsAction UISetHPAction UISetPhaseActionCountAction UIShuffleCardsAction UISkipToNextTurnAction
				GameActionFactory: UITargetEntersPlayAction UIUnlockPromoCardAction UIUseIncapacitatedAbilityAction UIUsePowerAction
				GameView: UIRoot UIGameView
				GameView/KeyboardController: GameViewKeyboardController
				GameView/FeedbackPanel: FeedbackPanelController inactive
				GameView/TutorialPanel: UITutorialPanel inactive
				GameView/TutorialPanel/TapToContinueButton: UIButton BoxCollider
				GameView/TutorialPanel/TapToContinueButton/Label: UILabel ""tap to continue""
				GameView/TutorialPanel/TapToContinueButton.onClick -> GameView/TutorialPanel.ContinueTapped
				GameView/StopTutorialButton: UIButton BoxCollider inactive
				GameView/StopTutorialButton/Label: UILabel ""stop tutorial""
				GameView/StopTutorialButton.onClick -> GameView.StopTutorialPressed
				GameView/decisionWindow: UIDecisionWindow UIPanel inactive
				GameView/decisionWindow/AutoDecideButton: UIButton UIDecisionAnswer BoxCollider inactive
				GameView/decisionWindow.AutoDecideAnswer = GameView/decisionWindow/AutoDecideButton
				GameView/decisionWindow/DamagePreviewNextButton: UIButton BoxCollider ShowDamagePreviewPage
				GameView/decisionWindow/DamagePreviewNextButton/Label: UILabel ""next damage""
				GameView/decisionWindow/DamagePreviewNextButton.NextPage = true
				GameView/decisionWindow/DamagePreviewPreviousButton: UIButton BoxCollider ShowDamagePreviewPage
				GameView/decisionWindow/DamagePreviewPreviousButton/Label: UILabel ""previous damage""
				GameView/decisionWindow/DamagePreviewPreviousButton.PreviousPage = true
				GameView/powerConfirmDialog: UIPowerConfirmDialog UIPanel inactive
				GameView/heroDetailPopup: UIHeroDetailPopup inactive
				GameView/heroDetailPopup/CloseHeroDetailButton: UIButton BoxCollider
				GameView/heroDetailPopup/CloseHeroDetailButton/Label: UILabel ""close""
				GameView/heroDetailPopup/CloseHeroDetailButton.onClick -> GameView.HideHeroDetailPopup
				GameView/heroDetailPopup/NextHeroButton: UIButton BoxCollider
				GameView/heroDetailPopup/NextHeroButton/Label: UILabel ""next hero""
				GameView/heroDetailPopup/NextHeroButton.onClick -> GameView/heroDetailPopup.ShowNextHero
				GameView/showCardsWindow: UIFadePanel UIShowCardsWindow UIPanel inactive
				GameView/showCardsWindow/windowTitle: UILabel
				GameView/showCardsWindow/cardLocation: UICardLocation UIWidget UIDepthManagedDragDropContainer
				GameView/showCardsWindow/CloseCardsButton: UIButton BoxCollider
				GameView/showCardsWindow/CloseCardsButton/Label: UILabel ""close""
				GameView/showCardsWindow.button = GameView/showCardsWindow/CloseCardsButton
				GameView/showCardsWindow.fadePanel = GameView/showCardsWindow
				GameView/showCardsWindow.fadeMax = 1
				GameView/yesNoDialog: UIYesNoDialog UIPanel inactive
				GameView/yesNoDialog/YesButton: UISprite UIButton BoxCollider
				GameView/yesNoDialog/YesButton/Label: UILabel ""yes""
				GameView/yesNoDialog/NoButton: UISprite UIButton BoxCollider
				GameView/yesNoDialog/NoButton/Label: UILabel ""no""
				GameView/yesNoDialog/YesButton.onClick -> GameView/yesNoDialog.YesButtonClicked
				GameView/yesNoDialog/NoButton.onClick -> GameView/yesNoDialog.NoButtonClicked
				GameView/UndoDialog: UIUndoDialog inactive
				GameView/UndoDialog/Grid: UIGrid
				GameView/UndoDialog/CloseUndoButton: UIButton BoxCollider HideOnClick
				GameView/UndoDialog/CloseUndoButton/Label: UILabel ""close""
				GameView/UndoDialog/CloseUndoButton.objectToHide = GameView/UndoDialog
				GameView/hudBar/undoButton: UIButton BoxCollider
				GameView/hudBar/undoButton/Label: UILabel ""undo""
				GameView/hudBar/undoButton.onClick -> GameView/hudBar.ShowUndo
				GameView/HelpPanelContainer: UIPanel inactive
				GameView/HelpPanelContainer/HelpPanel: HelpPanel
				GameView.HelpPanel = GameView/HelpPanelContainer/HelpPanel
				GameView/MenuPanel: UIPanel inactive
				GameView/hudBar/helpButton: UIButton BoxCollider
				GameView/hudBar/helpButton/Label: UILabel ""help""
				GameView/hudBar/helpButton.onClick -> GameView/hudBar.ShowHelp
				GameView/HelpPanelContainer/CloseHelpButton: UIButton BoxCollider HideOnClick
				GameView/HelpPanelContainer/CloseHelpButton/Label: UILabel ""close""
				GameView/HelpPanelContainer/CloseHelpButton.objectToHide = GameView/HelpPanelContainer
				GameView/hudBar/effectsButton: UIButton BoxCollider
				GameView/hudBar/effectsButton/Label: UILabel ""effects""
				GameView/hudBar/effectsButton.onClick -> GameView/hudBar.ShowEffectsList
				GameView/EffectListPanel: UIEffectListPanel inactive
				GameView/EffectListPanel/Table: UITable
				GameView/EffectListPanel/CloseEffectsButton: UIButton BoxCollider HideOnClick
				GameView/EffectListPanel/CloseEffectsButton/Label: UILabel ""close""
				GameView/EffectListPanel/CloseEffectsButton.objectToHide = GameView/EffectListPanel
				GameView/PromoUnlockPanel: UIPromoUnlockPanel
				GameView/PromoUnlockPanel/container: UIPanel inactive
				GameView/PromoUnlockPanel/container/announcementLabel: UILabel
				GameView/PromoUnlockPanel/container/showCardPanel: UIPanel
				GameView/PromoUnlockPanel/container/heroTexture: UITexture
				GameView/PromoUnlockPanel/container/heroEffectsTexture: UITexture TweenAlpha
				GameView/PromoUnlockPanel/container/villainTexture: UITexture
				GameView/PromoUnlockPanel/container/villainEffectsTexture: UITexture TweenAlpha
				GameView/PromoUnlockPanel/container/ContinueButton: UIButton BoxCollider
				GameView/PromoUnlockPanel/container/ContinueButton/Label: UILabel ""continue""
				GameView/PromoUnlockPanel/container/ShareButton: UIButton BoxCollider
				GameView/PromoUnlockPanel/container/ShareButton/ShareButtonLabel: UILabel ""share""
				GameView/PromoUnlockPanel/container/ShareResultLabel: UILabel inactive
				GameView/PromoUnlockPanel/container/ContinueButton.onClick -> GameView/PromoUnlockPanel.Hide
				GameView/PromoUnlockPanel/container/ShareButton.onClick -> GameView/PromoUnlockPanel.Share
				GameActionFactory.PromoUnlockPanel = GameView/PromoUnlockPanel
				GameView/PromoUnlockPanel.announcementLabel = GameView/PromoUnlockPanel/container/announcementLabel
				GameView/PromoUnlockPanel.showCardPanel = GameView/PromoUnlockPanel/container/showCardPanel
				GameView/PromoUnlockPanel.heroTexture = GameView/PromoUnlockPanel/container/heroTexture
				GameView/PromoUnlockPanel.heroEffectsTexture = GameView/PromoUnlockPanel/container/heroEffectsTexture
				GameView/PromoUnlockPanel.villainTexture = GameView/PromoUnlockPanel/container/villainTexture
				GameView/PromoUnlockPanel.villainEffectsTexture = GameView/PromoUnlockPanel/container/villainEffectsTexture
				GameView/PromoUnlockPanel.ContinueButton = GameView/PromoUnlockPanel/container/ContinueButton
				GameView/PromoUnlockPanel.ShareButton = GameView/PromoUnlockPanel/container/ShareButton
				GameView/PromoUnlockPanel.ShareButtonLabel = GameView/PromoUnlockPanel/container/ShareButton/ShareButtonLabel
				GameView/PromoUnlockPanel.ShareResultLabel = GameView/PromoUnlockPanel/container/ShareResultLabel
				MenuController: MenuController
				GameView/hudBar/menuButton: UIButton BoxCollider
				GameView/hudBar/menuButton/Label: UILabel ""menu""
				GameView/hudBar/menuButton.onClick -> GameView/hudBar.ShowMenu
				GameView/MenuPanel/ResumeButton: UIButton BoxCollider
				GameView/MenuPanel/ResumeButton/Label: UILabel ""resume""
				GameView/MenuPanel/ResumeButton.onClick -> GameView.HideMenu
				GameView/MenuPanel/RestartButton: UIButton BoxCollider
				GameView/MenuPanel/RestartButton/Label: UILabel ""restart""
				GameView/MenuPanel/RestartButton.onClick -> GameView.RestartGamePressed
				GameView/MenuPanel/MainMenuButton: UIButton BoxCollider LeaveRoomOnClick
				GameView/MenuPanel/MainMenuButton.WillReturnLater = true
				GameView/MenuPanel/MainMenuButton/Label: UILabel ""main menu""
				GameView/MenuPanel/MainMenuButton.onClick -> MenuController.PopToRootViewController
				GameView/DamageTypeDialog: UIDamageTypeDialog UIPanel KeyboardContextSwitcher inactive
				GameView/DamageTypeDialog.Context = DecisionList
				GameView/DamageTypeDialog.ConsiderActiveWhenEnabled = null
				GameView/DamageTypeDialog.Panel = null
				GameView/ShowHiddenDecisionDialogButton: UIButton inactive
				GameView/ConfirmRestartButton: UIButton BoxCollider inactive
				GameView/ConfirmRestartButton/Label: UILabel ""restart the game from the start?""
				GameView/ConfirmRestartButton.onClick -> GameView.RestartConfirmPressed
				GameView/ActionHintPanel: UIPanel inactive
				GameView/ActionHintPanel/ActionHintLabel: UILabel
				GameView.ActionHintLabel = GameView/ActionHintPanel/ActionHintLabel
				GameView/ReassignHeroesPanel: UIReassignHeroesPanel inactive
				GameView/BlockingTextPanel: UIBlockingTextPanel inactive
				GameView/ResyncPanel: UIResyncPanel inactive
				GameView/DemoPanel: UIPanel inactive
				GameView/hudBar: UIHudBar
				GameView/hudBar/skipButton: UIButton BoxCollider inactive
				GameView/hudBar/skipButton/Label: UILabel
				GameView/TemporaryFullCardPanel: UIPanel UIDepthManagedDragDropContainer DismissTemporaryCard BoxCollider
				GameView/FastForwardButton: UIFastForward UIButton BoxCollider
				GameView/FastForwardButton/Label: UILabel ""fast forward""
				GameView/FastForwardButton.FastForwardButton = GameView/FastForwardButton
				GameView.FastForwarder = GameView/FastForwardButton
				GameView/StartGameButton: UIButton BoxCollider HideOnClick inactive
				GameView/StartGameButton/Label: UILabel ""start game""
				GameView/StartGameButton.objectToHide = GameView/StartGameButton
				GameView.heroLayout = null
				GameView.villainLayout = null
				GameView.environmentLayout = null
			" + Layouts(),
			["EndGame"] = @"
				EndGame: UIRoot EndGameView
				EndGame/EndingEffectsTexture: UITexture TweenAlpha
				EndGame/EnvironmentEndingEffectsTexture: UITexture TweenAlpha
				EndGame/LearnToPlayPanel: UIPanel inactive
				EndGame/LearnToPlayPanel/LearnToPlayNextButton: UIButton BoxCollider
				EndGame/LearnToPlayPanel/LearnToPlayNextButton/Label: UILabel ""next""
				EndGame/LearnToPlayPanel/LearnToPlayNextButton.onClick -> EndGame.LearnToPlayNextScreen
				EndGame.LearnToPlayNextButton = EndGame/LearnToPlayPanel/LearnToPlayNextButton
				EndGame/TryAgainButton: UIButton BoxCollider
				EndGame/TryAgainButton/Label: UILabel ""try again""
				EndGame/NewGameButton: UIButton BoxCollider
				EndGame/NewGameButton/Label: UILabel ""new game""
				EndGame/MainMenuButton: UIButton BoxCollider
				EndGame/MainMenuButton/Label: UILabel ""main menu""
				EndGame/TryAgainButton.onClick -> EndGame.TryAgainPressed
				EndGame/NewGameButton.onClick -> EndGame.NewGamePressed
				EndGame/MainMenuButton.onClick -> EndGame.MainMenuPressed
				Camera: Camera
				EndGame/ShareButton: UIButton BoxCollider
				EndGame/ShareButton/ShareButtonLabel: UILabel ""Share""
				EndGame/ShareResultLabel: UILabel inactive
				EndGame.ShareButtonLabel = EndGame/ShareButton/ShareButtonLabel
				EndGame/ShareButton.onClick -> EndGame.SharePressed
				EndGame/PeriodicalGamePanel: UIPanel inactive
				EndGame/PeriodicalGamePanel/PeriodicalView: PeriodicalView
			",
		};

		/// <summary>The learn-to-play end-game info, over the end-game screen: its text, play again and its choices.</summary>
		static string LearnToPlayEndGame(string text)
		{
			return @"
				LearnToPlayEndGameInfo: UIPanel LearnToPlayEndGameInfoViewController
				LearnToPlayEndGameInfo/Label: UILabel """ + text + @"""
				LearnToPlayEndGameInfo/PlayAgainButton: UIButton BoxCollider
				LearnToPlayEndGameInfo/PlayAgainButton/Label: UILabel ""play again""
				LearnToPlayEndGameInfo/NoTutorialPanel: UIPanel inactive
				LearnToPlayEndGameInfo/NoTutorialPanel/TutorialButton: UIButton BoxCollider
				LearnToPlayEndGameInfo/NoTutorialPanel/TutorialButton/Label: UILabel ""play the tutorial again""
				LearnToPlayEndGameInfo/NoTutorialPanel/FreestyleButton: UIButton BoxCollider
				LearnToPlayEndGameInfo/NoTutorialPanel/FreestyleButton/Label: UILabel ""play without the tutorial""
				LearnToPlayEndGameInfo/PlayAgainButton.onClick -> LearnToPlayEndGameInfo.PlayAgainPressed
				LearnToPlayEndGameInfo/NoTutorialPanel/TutorialButton.onClick -> LearnToPlayEndGameInfo.StartTutorial
				LearnToPlayEndGameInfo/NoTutorialPanel/FreestyleButton.onClick -> LearnToPlayEndGameInfo.StartFreestyle
			";
		}

		/// <summary>The game view's layouts for 3, 4 and 5 heroes: the villain's and the environment's show no hand,
		/// no play area of the active hero and no place for the active hero's panel.</summary>
		static string Layouts()
		{
			string lines = "";
			foreach (int n in new[] { 3, 4, 5 })
			{
				string hero = "GameView/HeroLayout" + n + "Players";
				lines += hero + ": UIHeroLayout\n" + hero + "/cardsInPlayArea: UICardLocation UIWidget UIDepthManagedDragDropContainer\n"
					+ hero + ".heroPanelLocations += " + n + "\n";
				foreach (string kind in new[] { "Villain", "Environment" })
				{
					string layout = "GameView/" + kind + "Layout" + n + "Players";
					lines += layout + ": UI" + kind + "Layout\n" + layout + ".heroPanelLocations += " + n + "\n" + layout + ".handArea = null\n"
						+ layout + ".cardsInPlayArea = null\n" + layout + ".ActiveHeroPanelLocation = null\n";
				}
			}
			return lines;
		}

		/// <summary>Buttons under the root, each "Name label_text Handler" (underscores in the label are spaces), wired to
		/// the controller's handler (and set in its field of the same name when setFields).</summary>
		static string Buttons(string root, string controller, bool setFields, params string[] buttons)
		{
			string lines = "";
			foreach (string b in buttons)
			{
				string[] w = b.Split(' ');
				string path = root + "/" + w[0];
				lines += path + ": UIButton BoxCollider\n" + path + "/Label: UILabel \"" + w[1].Replace('_', ' ') + "\"\n"
					+ (setFields ? controller + "." + w[0] + " = " + path + "\n" : "") + path + ".onClick -> " + controller + "." + w[2] + "\n";
			}
			return lines;
		}

		/// <summary>A card of the game view ("@" is the prefab's own name): one card carries all it may need.</summary>
		const string Card = @"
			@: UICardView UIWidget UIShowFullCard UIDepthManagedDragDropItem UICardDragDrop UIDragScrollView BoxCollider
			@/CardBodyArea: UICardBodyArea UIWidget
			@/resizeWidget: UIWidget BoxCollider ShowForDuration
			@/CardFrontSide: UISprite
			@/CardsUnderWidget: UIWidget UIUnderCardsButton UIButton BoxCollider inactive
			@/CardsUnderWidget/CardsUnderLabel: UILabel
			@.CardsUnderLabel = @/CardsUnderWidget/CardsUnderLabel
		";

		/// <summary>The prefabs, by the name of the fields that hold them.</summary>
		public static readonly Dictionary<string, string> Prefabs = new Dictionary<string, string>
		{
			["DeckBrowserMenuViewController.HeaderPrefab"] = "HeaderPrefab: UILabel",
			["DeckBrowserMenuViewController.DeckPrefab"] = @"
				DeckPrefab: DeckBrowserMenuCell UIButton UISprite UIDragScrollView BoxCollider
				DeckPrefab/Label: UILabel
				DeckPrefab.Button = DeckPrefab
				DeckPrefab.BackgroundSprite = DeckPrefab
			",
			// The tutorial's popup and hint arrows (the game view's TutorialPanel).
			["PopupPrefab"] = @"
				PopupPrefab: UITutorialPopup UIWidget
				PopupPrefab/Label: UILabel
				PopupPrefab/BackgroundSprite: UISprite
				PopupPrefab/SpeakerSprite: UISprite
			",
			["AnimatedArrowSingleClickPrefab"] = "AnimatedArrowSingleClickPrefab: UIWidget",
			["AnimatedArrowDoubleClickPrefab"] = "AnimatedArrowDoubleClickPrefab: UIWidget",
			["AnimatedArrowDragUpPrefab"] = "AnimatedArrowDragUpPrefab: UIWidget",
			// The help pages that HelpPanel loads from Resources (help_<section>_<page>).
			["Help/help_rules_intro"] = "@: UIWidget\n@/Label: UILabel \"heroes work together against a villain in an environment. the villain, each hero and the environment take turns in that order, round after round.\"",
			["Help/help_rules_turn"] = "@: UIWidget\n@/Label: UILabel \"the turn: first what happens at the start of the turn, then play a card, use a power, draw a card, and what happens at the end of the turn.\"",
			["Help/help_gameplay_target-selection"] = "@: UIWidget\n@/Label: UILabel \"choosing targets: click the cards that light up, then confirm.\"",
			["Help/help_gameplay_undo"] = "@: UIWidget\n@/Label: UILabel \"undo: the undo button takes the game back to the start of the current turn.\"",
			["Help/help_gameplay_playing-cards"] = "@: UIWidget\n@/Label: UILabel \"playing cards: on your turn, drag a card from your hand up into play.\"",
			["Help/help_gameplay_using-powers"] = "@: UIWidget\n@/Label: UILabel \"using powers: click a card with a power, then the power's button.\"",
			["Help/help_gameplay_turn-villain"] = "@: UIWidget\n@/Label: UILabel \"the villain's turn: the villain plays the top card of its deck; answer what its cards ask.\"",
			["Help/help_gameplay_turn-environment"] = "@: UIWidget\n@/Label: UILabel \"the environment's turn: the environment plays the top card of its deck.\"",
			// The small card of the setup screen.
			["CardPrefab"] = @"
				CardPrefab: UICardView GameSetupCardView UIShowFullCard UIDepthManagedDragDropItem UIDragScrollView BoxCollider
				CardPrefab.dragScrollView = CardPrefab
				CardPrefab.SourceArea = null
				CardPrefab/VariantsButton: UIButton BoxCollider
				CardPrefab/VariantsButton.localPosition = 0,-60,0
				CardPrefab/VariantsButton/Label: UILabel ""variants""
				CardPrefab/VariantsButton.onClick -> CardPrefab.VariantsClicked
			",
			["SmallHeroCardPrefab"] = Card,
			["SmallHeroHPCardPrefab"] = Card,
			["SmallVillainCardPrefab"] = Card,
			["SmallVillainHPCardPrefab"] = Card,
			["SmallEnvironmentCardPrefab"] = Card,
			["SmallEnvironmentHPCardPrefab"] = Card,
			["SmallCharacterHPCardPrefab"] = Card,
			["SmallCardFlippedPrefab"] = Card,
			["FullHeroCharacterCardPrefab"] = Card,
			["FullHeroCardPrefab"] = Card,
			["FullVillainCharacterCardPrefab"] = Card,
			["FullVillainCardPrefab"] = Card,
			["FullEnvironmentCardPrefab"] = Card,
			// The full cards of their own (UICardViewFactory's SpecialFullCardPrefabs), from Resources/Prefabs.
			["Prefabs/FullCard_Anubis"] = Card,
			["Prefabs/FullCard_LostInThePast"] = Card,
			["Prefabs/FullCard_SafeHouse"] = Card,
			["Prefabs/FullCard_SelfDestructSequence"] = Card,
			["Prefabs/FullCard_TheShrineOfTheEnnead"] = Card,
			["EndGameView.HeroCellPrefab"] = "HeroCellPrefab: EndGameTurnTakerCell",
			["HeroCellPrefab"] = @"
				HeroCellPrefab: GameIntroHeroCell
				HeroCellPrefab/HeroQuoteLabel: UILabel inactive
			",
			["DecisionListPrefab"] = @"
				DecisionListPrefab: UIDecisionList UIPanel KeyboardContextSwitcher
				DecisionListPrefab/grid: UIGrid
				DecisionListPrefab.Context = DecisionList
				DecisionListPrefab.ConsiderActiveWhenEnabled = null
				DecisionListPrefab.Panel = null
			",
			["UIDecisionList.buttonPrefab"] = @"
				buttonPrefab: UIDecisionListButton UIButton BoxCollider
				buttonPrefab/Label: UILabel
				buttonPrefab/KeyboardHint: UIKeyboardHint UILabel inactive
				buttonPrefab.Button = buttonPrefab
			",
			["SkipButtonSmallCardPrefab"] = Card,
			["PeriodicalGamesViewController.HeroCellPrefab"] = @"
				HeroCellPrefab: PeriodicalHeroCell
				HeroCellPrefab/HeroSprite: UISprite
			",
			["GameListEntryPrefab"] = @"
				GameListEntryPrefab: MultiplayerGameListEntry UIButton BoxCollider
				GameListEntryPrefab/NameLabel: UILabel
				GameListEntryPrefab/ComicNumber: UILabel
				GameListEntryPrefab.HeroSprites += 5
				GameListEntryPrefab.onClick -> GameListEntryPrefab.JoinRoom
			",
			["requiredExpansionsPrefab"] = "requiredExpansionsPrefab: RequiredExpansionsToggle UISprite UIButton BoxCollider",
			["PlayerMarkerPrefab"] = @"
				PlayerMarkerPrefab: UIPlayerMarker UIWidget
				PlayerMarkerPrefab/ReadyIndicator: UISprite inactive
			",
			["ProductCellPrefab"] = @"
				ProductCellPrefab: DLCStoreProductCell UIWidget UIButton BoxCollider
				ProductCellPrefab/TitleLabel: UILabel
				ProductCellPrefab/ImageSprite: UISprite
			",
			["DamageTypeButtonPrefab"] = @"
				DamageTypeButtonPrefab: UIDamageTypeButton UIButton UIDecisionAnswer BoxCollider
				DamageTypeButtonPrefab/Label: UILabel
				DamageTypeButtonPrefab/KeyboardHint: UIKeyboardHint UILabel inactive
				DamageTypeButtonPrefab.Button = DamageTypeButtonPrefab
				DamageTypeButtonPrefab.AllowClick = true
			",
			// The undo dialog: a header per turn taker, an item per undo point under it.
			["UIUndoDialog.ItemPrefab"] = @"
				ItemPrefab: UIUndoTurnTakerItem UIWidget
				ItemPrefab/NameLabel: UILabel
				ItemPrefab/Grid: UIGrid
			",
			["UIUndoTurnTakerItem.ItemPrefab"] = @"
				ItemPrefab: UIUndoFileItem UIButton BoxCollider
				ItemPrefab/NameLabel: UILabel
				ItemPrefab.onClick -> ItemPrefab.LoadUndo
			",
			["EffectEntryPrefab"] = @"
				EffectEntryPrefab: UIEffectEntry UIWidget UIButton BoxCollider
				EffectEntryPrefab/DescriptionLabel: UILabel
				EffectEntryPrefab.Button = EffectEntryPrefab
			",
			["DealDamageInfoBoxPrefab"] = "DealDamageInfoBoxPrefab: UIDealDamageInfoBox",
			["DamagePreviewEntryPrefab"] = "DamagePreviewEntryPrefab: UIDamagePreviewEntry UIWidget",
			["UIPowerConfirmDialog.buttonPrefab"] = @"
				buttonPrefab: UIButton UISprite BoxCollider
				buttonPrefab/Label: UILabel
			",
			["cutoutPrefab"] = @"
				cutoutPrefab: UICharacterCutout
				cutoutPrefab/heroTurnEffectsTexture: UITexture TweenAlpha
				cutoutPrefab/villainTurnEffectsTexture: UITexture TweenAlpha
			",
			["CharacterPanelPrefab"] = @"
				CharacterPanelPrefab: UIHeroCharacterPanel UIPanel BoxCollider
				CharacterPanelPrefab/animatedWidget: UIAnimatedWidget UIPanel
				CharacterPanelPrefab/characterPanelHud: UICharacterPanelHUD UIWidget
				CharacterPanelPrefab/cardLocation: UICardLocation UIWidget
				CharacterPanelPrefab/deckPile: UIDeck
				CharacterPanelPrefab/deckPile.popup = null
			",
			// The parts of a card's text box.
			["CardBodyBoxPrefab"] = "CardBodyBoxPrefab: UICardBodyBox",
			["HeroCardBodyBoxPrefab"] = "HeroCardBodyBoxPrefab: UICardBodyBox",
			["AbilityCardBodyItemPrefab"] = "AbilityCardBodyItemPrefab: UIAbilityCardBodyItem",
			["PowerCardBodyItemPrefab"] = "PowerCardBodyItemPrefab: UIPowerCardBodyItem",
		};
	}
}

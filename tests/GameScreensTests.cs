/*
 * Drives the game's screens the way a user would, through a scripted Player that takes text
 * commands such as click, drag, type, key, hold, call, wait and screen. Each command returns a
 * text dump of the screen, and the tests assert on that dump, on ScreenText lookups, on stored
 * prefs or on the live UIGameView. Each test makes a new folder; creating a second Player on the
 * same folder is how a test checks what a new start keeps. StartGame walks from the main menu
 * through setup into a game, and TestPlayer.PlayUntil keeps the game going until a pattern shows
 * up in the dump, returning the screen it stopped on.
 */
using System.Text.RegularExpressions;
using Handelabra.Sentinels.View;
using UnityPlayer;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// Continue, undo, the end-game screen, options, setup choices, the game view's panels and promo unlocks, through
    /// the player as a user plays them.
    /// </summary>
    public class GameScreensTests
    {
        /// <summary>
        /// Every Player in these tests comes from here, built on the folder it is given.
        /// </summary>
        static Player NewPlayer(string folder) { return TestPlayer.New(folder); }

        /// <summary>
        /// Folders are made under a name that all of this class's tests share.
        /// </summary>
        static string NewFolder() { return TestPlayer.NewFolder("game-screens-tests"); }

        /// <summary>A seeded game (of Baron Blade, Bunker, Fanatic, The Wraith and Megalopolis unless other decks are
        /// named), after the villain's opening.</summary>
        static string StartGame(Player player, int seed = 1, params string[] decks)
        {
            // Each call goes through the main menu and the new game setup, so setup runs in the
            // same order every time.
            player.Start("MainMenu");
            player.Run("click NewGameButton");
            player.Run("click NotNowButton");
            // The seed is set after setup opens and before Fight, so a given seed gives the same
            // deals and plays from run to run.
            NewGameDataContainer.Instance.RandomSeed = seed;
            // With no decks named, the default five are clicked; named decks replace them, and the
            // list must still contain a villain and an environment.
            foreach (string deck in decks.Length > 0 ? decks : new[] { "BaronBlade", "Bunker", "Fanatic", "TheWraith", "Megalopolis" })
                player.Run("click " + deck);
            player.Run("click FightButton");
            // Two clicks on StartGameButton are needed to get from setup into the running game.
            player.Run("click StartGameButton");
            player.Run("click StartGameButton");
            // The dump returned after waiting is the screen callers hand to PlayUntil.
            return player.Run("wait 5");
        }

        [Fact]
        public void ContinueResumesAGameLeftMidWayAtItsPhase()
        {
            string folder = NewFolder();
            Player player = NewPlayer(folder);
            // Playing up to Bunker's play prompt is what leaves a game to continue in the folder.
            TestPlayer.PlayUntil(player, StartGame(player), "Bunker, Drag a card");
            // A fresh Player on the same folder acts as a new start, so the game must come back
            // from what was saved.
            player = NewPlayer(folder);
            Assert.Contains("[ContinueButton] \"continue\"", player.Start("MainMenu"));
            string game = player.Run("click ContinueButton");
            Assert.Contains("ActionHintLabel: Bunker, Drag a card up to play it.", game);
            // Bunker resumes at 28 HP, the value he had when play stopped, and not at his full 30.
            Assert.Contains("Hero Panel Bunker/characterPanelHud/hpLabel: 28", game);
            // Dragging a card into play shows that the resumed game accepts input and counts 2
            // cards in play.
            Assert.Contains("Hero Panel Bunker/characterPanelHud/cardsInPlayLabel: 2", player.Run("drag CardMaintenanceUnit cardsInPlayArea"));
        }

        [Fact]
        public void UndoRestoresAnEarlierPointAndDropsTheLaterOnes()
        {
            Player player = NewPlayer(NewFolder());
            TestPlayer.PlayUntil(player, StartGame(player), "Bunker, Drag a card");
            // The undo dialog lists restore points by turn taker and phase, the latest one
            // included.
            string dialog = player.Run("click undoButton");
            Assert.Contains("NameLabel#1: Baron Blade", dialog);
            Assert.Contains("[99 undo-0001-01-01-Bunker-PlayCard] \"Play a Card\"", dialog);
            // Picking Baron Blade's play point rewinds to the villain's discard choice, with
            // Bunker back at 30 HP.
            string restored = player.Run("click 99 undo-0001-00-01-BaronBlade-PlayCard");
            Assert.Contains("titleLabel: Select the 1st player to discard a card", restored);
            Assert.Contains("Hero Panel Bunker/characterPanelHud/hpLabel: 30", restored);
            // The continue file is rewound too, so a later resume starts from the restored point.
            Assert.Equal(30, GameSerializer.LoadContinue().FindTurnTaker("Bunker").CharacterCard.HitPoints);   // a later resume starts here
            dialog = player.Run("click undoButton");
            Assert.Contains("[99 undo-0001-00-01-BaronBlade-PlayCard]", dialog);
            // Points after the restored one are dropped from the list.
            Assert.DoesNotContain("Bunker-PlayCard", dialog);
            player.Run("click CloseUndoButton");
            // After closing the dialog the game can be played forward to Bunker's prompt again.
            Assert.Contains("ActionHintLabel: Bunker, Drag a card up to play it.", TestPlayer.PlayUntil(player, player.Run("screen"), "Bunker, Drag a card"));
        }

        [Fact]
        public void OptionsChangeTheSettingsTheGameReadsAndHoldOnTheNextStart()
        {
            string folder = NewFolder();
            Player player = NewPlayer(folder);
            player.Start("MainMenu");
            string options = player.Run("click OptionsButton");   // the first tab's options only
            Assert.Contains("[AudioTabButton] \"audio\" (disabled)", options);
            Assert.DoesNotContain("NewGameCutsceneCheckbox", options);
            // Typing a value into the slider sets it, and the dump shows the new value.
            Assert.Contains("MusicSlider = 0.25", player.Run("type MusicSlider 0.25"));
            options = player.Run("click DisplayTabButton");
            Assert.Contains("[NewGameCutsceneCheckbox] \"game intro\" (on)", options);
            Assert.DoesNotContain("MusicSlider", options);
            // The intro checkbox starts on, so this click turns it off.
            player.Run("click NewGameCutsceneCheckbox");
            // The NextTab key moves on from the display tab to the gameplay tab, where the draw
            // option lives.
            options = player.Run("key NextTab");
            Assert.Contains("[AutoDrawCardCheckbox] \"draw cards automatically\" (on)", options);
            Assert.DoesNotContain("NewGameCutsceneCheckbox", options);
            // A new Player on the same folder checks that both changes were kept.
            player = NewPlayer(folder);
            player.Start("MainMenu");
            // The default of 1f is returned only when nothing was stored, so reading 0.25 proves
            // the slider's value was saved.
            Assert.Equal(0.25f, PlayerPrefsX.GetFloat(GameConstants.MusicVolumeKey, 1f));
            Assert.Contains("MusicSlider = 0.25", player.Run("click OptionsButton"));
            Assert.Contains("[NewGameCutsceneCheckbox] \"game intro\" (off)", player.Run("click DisplayTabButton"));
            player.Run("click CloseOptionsButton");
            player.Run("click NewGameButton");
            player.Run("click NotNowButton");
            foreach (string deck in new[] { "BaronBlade", "Bunker", "Fanatic", "TheWraith", "Megalopolis" })
                player.Run("click " + deck);
            Assert.StartsWith("== GameView ==", player.Run("click FightButton"));   // no game intro
        }

        [Fact]
        public void TheGameMenuRestartsTheGameOrGoesBackToTheMainMenu()
        {
            Player player = NewPlayer(NewFolder());
            TestPlayer.PlayUntil(player, StartGame(player), "Bunker, Drag a card");
            Assert.Contains("[RestartButton] \"restart\"", player.Run("click menuButton"));
            // Resume closes the menu, so its restart button is no longer on screen.
            Assert.DoesNotContain("[RestartButton]", player.Run("click ResumeButton"));
            player.Run("click menuButton");
            // Going back to the main menu keeps the game, so Continue is offered and leads back to
            // Bunker's prompt.
            Assert.Contains("[ContinueButton] \"continue\"", player.Run("click MainMenuButton"));
            Assert.Contains("Bunker, Drag a card", player.Run("click ContinueButton"));
            player.Run("click menuButton");
            player.Run("click RestartButton");
            // A confirmed restart sets the game back to its start, with Bunker at full HP.
            string restarted = player.Run("click ConfirmRestartButton");
            Assert.Contains("PhaseLabel: START OF GAME", restarted);
            Assert.Contains("Hero Panel Bunker/characterPanelHud/hpLabel: 30", restarted);
        }

        [Fact]
        public void SetupPlaysFiveHeroesInAdvancedModeAndKeepsALockedPromoOutWithItsLearnMorePage()
        {
            Player player = NewPlayer(NewFolder());
            player.Start("MainMenu");
            player.Run("click NewGameButton");
            player.Run("click NotNowButton");
            player.Run("click Bunker");
            // Bunker's variants button shows the GI Bunker variant by name.
            Assert.Contains("Bunker/VariantNameLabel: GI Bunker", player.Run("click Bunker/VariantsButton"));
            // Clicking Bunker again opens the variant's info, which reports it locked and links to
            // a learn-more page.
            string info = player.Run("click Bunker");
            Assert.Contains("DescriptionLabel: this variant is locked", info);
            Assert.Contains("[LearnMoreButton] \"learn more\"", info);
            Assert.Contains("[CloseWebButton] \"close\"", player.Run("click LearnMoreButton"));
            player.Run("click CloseWebButton");
            player.Run("click CloseVariantInfoButton");
            // The advanced checkbox starts off, so this click turns it on.
            Assert.Contains("[AdvancedCheckbox] \"advanced\" (on)", player.Run("click AdvancedCheckbox"));
            // Bunker was picked already, so these clicks add a villain, four more heroes and an
            // environment: five heroes in all.
            foreach (string deck in new[] { "BaronBlade", "AbsoluteZero", "Fanatic", "TheVisionary", "TheWraith", "Megalopolis" })
                player.Run("click " + deck);
            player.Run("click FightButton");
            player.Run("click StartGameButton");
            string game = player.Run("click StartGameButton");
            // Five hero panels and the five-player villain layout show that every picked hero made
            // it into the game.
            Assert.Equal(5, Regex.Matches(game, @"Hero Panel \w+/characterPanelHud/hpLabel").Count);
            // The locked variant stays out: the base Bunker card is the one dealt.
            Assert.Contains("CardBunkerCharacter/TitleLabel: bunker", game);
            Assert.NotNull(ScreenText.Find("VillainLayout5Players"));
            // The advanced choice reaches the engine's game itself, not only the setup screen.
            Assert.True(UIGameView.Instance.GameController.Game.IsAdvanced);
        }

        [Fact]
        public void RandomPicksAVillainHeroesAndAnEnvironment()
        {
            Player player = NewPlayer(NewFolder());
            player.Start("MainMenu");
            player.Run("click NewGameButton");
            string setup = player.Run("click NotNowButton");
            // No hero is picked before Random is pressed.
            Assert.DoesNotMatch(@"SelectedHeroesArea\]\n  ", setup);
            setup = player.Run("click RandomButton");
            // Random fills both the villain slot and the environment slot.
            Assert.Matches(@"\[SelectedVillainArea\]\n  \[?\w+/", setup);
            Assert.Matches(@"\[SelectedEnvironmentArea\]\n  \[?\w+/", setup);
            player.Run("click FightButton");
            player.Run("click StartGameButton");
            // Random picks from three to five heroes, so only that range is checked.
            Assert.InRange(Regex.Matches(player.Run("click StartGameButton"), @"Hero Panel \w+/characterPanelHud/hpLabel").Count, 3, 5);
        }

        [Fact]
        public void TheEndGameScreenShowsACellPerTurnTakerTryAgainPlaysTheSameDecksAndMainMenuGoesBack()
        {
            Player player = NewPlayer(NewFolder());
            // Seeded so that Wagner Mars Base's self-destruct sequence comes out at once and ends the game.
            string game = StartGame(player, 4, "BaronBlade", "Bunker", "Fanatic", "TheWraith", "WagnerMarsBase");
            // The game is played until the end-game screen shows up.
            string end = TestPlayer.PlayUntil(player, game, "== EndGame ==");
            Assert.Contains("DescriptionLabel: you lose!", end);
            // One cell per hero, in seating order, with each hero's HP shown.
            Assert.Matches(@"NameLabel#1: Bunker\nHPLabel#1: \d+\nNameLabel#2: Fanatic\nHPLabel#2: \d+\nNameLabel#3: The Wraith", end);
            Assert.Contains("VillainCell/NameLabel: Baron Blade", end);
            Assert.Contains("[NewGameButton] \"new game\"", end);
            // Try again starts a new game with the same decks, Bunker back at 30 HP.
            string again = player.Run("click TryAgainButton");
            Assert.StartsWith("== GameView ==", again);
            foreach (string panel in new[] { "Hero Panel Bunker/characterPanelHud/hpLabel: 30", "Hero Panel Fanatic/", "Hero Panel TheWraith/", "Environment Panel WagnerMarsBase/" })
                Assert.Contains(panel, again);
            // The second game is played to its end as well, so the main menu button can be checked
            // from the end-game screen.
            TestPlayer.PlayUntil(player, player.Run("click StartGameButton"), "== EndGame ==");
            Assert.StartsWith("== MainMenu ==", player.Run("click MainMenuButton"));
        }

        [Fact]
        public void APromoUnlockedInAGameIsShownAndThenOfferedInTheSetup()
        {
            Player player = NewPlayer(NewFolder());
            StartGame(player, 45);   // Bunker starts with all three mode cards in hand
            player.Run("drag CardUpgradeMode cardsInPlayArea");
            player.Run("drag CardRechargeMode cardsInPlayArea");
            // The game is played on to the prompt about destroying Recharge Mode, and yes is
            // clicked.
            TestPlayer.PlayUntil(player, player.Run("screen"), "destroy Recharge Mode");
            player.Run("click YesButton");
            TestPlayer.PlayUntil(player, player.Run("screen"), "Bunker, Drag a card");
            // Dragging Turret Mode into play here brings up the unlock announcement with the GI
            // Bunker card.
            string unlocked = player.Run("drag CardTurretMode cardsInPlayArea");
            Assert.Contains("announcementLabel: You've just unlocked a variant card!", unlocked);
            Assert.Contains("CardGIBunkerCharacter/TitleLabel: gi bunker", unlocked);
            // Continue closes the announcement, and the menu leads back to a new setup.
            player.Run("click ContinueButton");
            player.Run("click menuButton");
            player.Run("click MainMenuButton");
            player.Run("click NewGameButton");
            player.Run("click NotNowButton");
            player.Run("click Bunker");
            string setup = player.Run("click Bunker/VariantsButton");
            Assert.DoesNotContain("VariantNameLabel", setup);   // unlocked: shown as the card itself
            foreach (string deck in new[] { "BaronBlade", "Fanatic", "TheWraith", "Megalopolis" })
                player.Run("click " + deck);
            player.Run("click FightButton");
            player.Run("click StartGameButton");
            // The unlocked variant is dealt as Bunker's character card in the new game.
            Assert.Contains("CardGIBunkerCharacter/TitleLabel: gi bunker", player.Run("click StartGameButton"));
        }
    
        [Fact]
        public void TheDamagePreviewShowsTheDamageATargetWouldTakeAndWhy()
        {
            Player player = NewPlayer(NewFolder());
            TestPlayer.PlayUntil(player, StartGame(player), "Fanatic, Drag a card");
            // Dragging the card into play asks Fanatic for a target.
            Assert.Contains("titleLabel: Fanatic, Select a target to be dealt damage", player.Run("drag CardSmiteTheTransgressor cardsInPlayArea"));
            // Picking the platform previews 2 damage.
            Assert.Contains("DamageAmountLabel: 2", player.Run("click CardMobileDefensePlatform1"));
            string preview = player.Run("click CardBaronBladeCharacter0");
            Assert.Contains("DamageAmountLabel: 0", preview);   // the platform keeps Baron Blade from damage
            // The preview names the card that changes the damage as well as the amount.
            Assert.Contains("CardTitleLabel: mobile defense platform", preview);
        }

        [Fact]
        public void TheGameViewPanelsShowHelpEffectsAFullCardAndAHerosDetails()
        {
            Player player = NewPlayer(NewFolder());
            StartGame(player);
            // The help button opens the help for the villain's turn.
            Assert.Contains("help_gameplay_turn-villain(Clone)/Label: the villain's turn", player.Run("click helpButton"));
            player.Run("click CloseHelpButton");
            // The effects list shows the platform's effect as its second entry.
            Assert.Contains("[EffectEntryPrefab(Clone)#2] \"There is 1 Mobile Defense Platform in play.\"", player.Run("click effectsButton"));
            // Clicking an entry opens the full card behind it.
            Assert.Contains("CardPoweredRemoteTurret/TitleLabel: powered remote turret", player.Run("click EffectEntryPrefab(Clone)#2"));
            // BlockingButton closes the open card.
            Assert.DoesNotContain("CardPoweredRemoteTurret", player.Run("click BlockingButton"));
            player.Run("click CloseEffectsButton");
            Assert.Contains("CardAbsolution/TitleLabel: absolution", player.Run("click Hero Panel Fanatic"));   // Fanatic's hand
            // The next-hero button moves the detail view from Fanatic to The Wraith.
            Assert.Contains("CardInfraredEyepiece/TitleLabel: infrared eyepiece", player.Run("click NextHeroButton"));
            // Closing the detail view removes its cards from the screen.
            Assert.DoesNotContain("CardInfraredEyepiece", player.Run("click CloseHeroDetailButton"));
            Assert.Contains("CardInfraredEyepiece/TitleLabel: infrared eyepiece", player.Run("click Hero Panel TheWraith"));   // made again
            Assert.DoesNotContain("CardInfraredEyepiece", player.Run("call HeroDetailPopupPrefab(Clone) Hide"));   // faded out, then gone
            Assert.Contains("CardAbsolution/TitleLabel: absolution", player.Run("click Hero Panel Fanatic"));
            // No errors were logged while these panels opened and closed.
            Assert.Empty(player.Errors);
        }

        [Fact]
        public void AnotherHerosPowerIsOfferedOnHisDetailsWhichAreGoneOnceItIsSkipped()
        {
            Player player = NewPlayer(NewFolder());
            // A game left with Absolute Zero incapacitated: on his turn he lets one hero use a power now.
            Engine.Controller.GameController gc = TestGame.Create(new[] { "BaronBlade", "AbsoluteZero", "TheVisionary", "Bunker", "Megalopolis" });
            TestGame.Run(gc, gc.StartGame());
            // Entering one phase moves the game past its start before Absolute Zero is hit.
            TestGame.Run(gc, gc.EnterNextTurnPhase());
            // 99 melee from no source is more than his HP, so Absolute Zero is incapacitated.
            TestGame.Run(gc, gc.DealDamage(null, gc.Game.FindTurnTaker("AbsoluteZero").CharacterCard, 99, Engine.Model.DamageType.Melee));
            // Saved as the continue game, so the UI loads it from the main menu.
            GameSerializer.SaveGame(gc.Game, GameConstants.ContinueFilename, true);
            player.Start("MainMenu");
            // The game is played until the hero detail popup opens for the power offer.
            string details = TestPlayer.PlayUntil(player, player.Run("click ContinueButton"), @"HeroDetailPopupPrefab\(Clone\)");
            Assert.Contains("ActionHintLabel: Tap on The Visionary, then tap a card to use its power.", details);
            Assert.Contains("inPlayLocation/table/CardTheVisionaryCharacter/TitleLabel: the visionary", details);
            // Skipping closes the popup.
            Assert.DoesNotContain("HeroDetailPopupPrefab(Clone)", player.Run("click skipButton"));
            Assert.Empty(player.Errors);
        }

        [Fact]
        public void ADamageTypeChosenForACardWithNoListOfItsOwnIsOneDamageCanBeDealtAs()
        {
            Player player = NewPlayer(NewFolder());
            string game = StartGame(player, 2, "BaronBlade", "TheVisionary", "Bunker", "Fanatic", "Megalopolis");
            TestPlayer.PlayUntil(player, game, "The Visionary, Drag a card");
            player.Run("drag CardTwistTheEther cardsInPlayArea");
            player.Run("click CardBaronBladeCharacter0");   // next to Baron Blade: the damage he deals is The Visionary's to twist
            string types = TestPlayer.PlayUntil(player, player.Run("click ConfirmButton"), "Choose a damage type");
            // The list of damage types ends at its eleventh button, Toxic.
            Assert.Contains("[DamageTypeButtonPrefab(Clone)#11] \"Toxic\"", types);
            Assert.DoesNotContain("DamageTypeButtonPrefab(Clone)#12", types);
            // Picking the first type moves the game on to The Visionary's next decision.
            Assert.Contains("titleLabel: The Visionary, What would you like to do?", player.Run("click DamageTypeButtonPrefab(Clone)#1"));
            Assert.Empty(player.Errors);
        }

        [Fact]
        public void FastForwardATemporaryCardASkippedTurnAndTheCardsWindow()
        {
            Player player = NewPlayer(NewFolder());
            PlayerPrefsX.SetFloat(GameConstants.FullCardDurationKey, 1f);   // a played card stays until dismissed
            // Seeded so that Wagner Mars Base's self-destruct sequence comes out at once.
            StartGame(player, 4, "BaronBlade", "Bunker", "Fanatic", "TheWraith", "WagnerMarsBase");
            // The first card the game played stays on screen because of the duration set above.
            Assert.NotNull(ScreenText.Find("TemporaryFullCardPanel/CardMobileDefensePlatform"));
            // A click on the panel dismisses it.
            player.Run("click TemporaryFullCardPanel");
            Assert.Null(ScreenText.Find("TemporaryFullCardPanel/CardMobileDefensePlatform"));
            // After waiting, the fast forward button is shown.
            Assert.Contains("[FastForwardButton] \"fast forward\"\n", player.Run("wait 5"));
            // A second card is showing in the same panel.
            Assert.NotNull(ScreenText.Find("TemporaryFullCardPanel/CardBladeBattalion"));
            PlayerPrefsX.SetFloat(GameConstants.FullCardDurationKey, 0f);
            Assert.Contains("ActionHintLabel: Bunker, Drag a card", player.Run("hold FastForwardButton 1"));   // dismissed, the game goes on
            string asked = TestPlayer.PlayUntil(player, player.Run("screen"), @"\[YesButton\]");
            Assert.Contains("titleLabel: Bunker, Do you want to skip the rest of your turn?", asked);
            // Two cards are under the sequence when Bunker is asked to skip.
            Assert.Contains("[table/CardSelfDestructSequence/CardsUnderWidget] \"2\"", asked);
            player.Run("click YesButton");
            string next = player.Run("wait 10");   // Bunker's turn is skipped: Fanatic is asked
            Assert.Contains("titleLabel: Fanatic, Do you want to skip the rest of your turn?", next);
            // Three cards are under the sequence after Bunker's skip.
            Assert.Contains("[table/CardSelfDestructSequence/CardsUnderWidget] \"3\"", next);
            // Clicking the count opens a window listing the cards under the sequence.
            string under = player.Run("click table/CardSelfDestructSequence/CardsUnderWidget");
            Assert.Contains("windowTitle: cards under Self Destruct Sequence", under);
            Assert.Contains("CardOxygenLeak/TitleLabel: oxygen leak", under);
            // Closing the window removes it from the screen.
            Assert.DoesNotContain("windowTitle", player.Run("click CloseCardsButton"));
            // A hero's deck window is titled as not in actual order.
            Assert.Contains("windowTitle: Bunker's deck (not actual order)", player.Run("click Hero Panel Bunker/deckPile"));
        }

        [Fact]
        public void ACardDraggedIntoPlayLeavesTheHandForThePlayArea()
        {
            Player player = NewPlayer(NewFolder());
            TestPlayer.PlayUntil(player, StartGame(player), "Bunker, Drag a card");
            player.Run("drag CardMaintenanceUnit villainCardsInPlayArea");   // no place to play it: it goes back
            Assert.NotNull(ScreenText.Find("handArea/table/CardMaintenanceUnit"));
            player.Run("drag CardMaintenanceUnit cardsInPlayArea");
            // Dropped on the hero's play area, the card leaves the hand and shows in play.
            Assert.NotNull(ScreenText.Find("cardsInPlayArea/table/CardMaintenanceUnit"));
            Assert.Null(ScreenText.Find("handArea/table/CardMaintenanceUnit"));
        }

        [Fact]
        public void AReturningPlayersOfferAndTheOptionsSteps()
        {
            string folder = NewFolder();
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "past-game.dat"), "");   // a game played before this version
            Player player = NewPlayer(folder);
            // The file from a past game makes the main menu show the offer; clicking No closes it.
            Assert.Contains("TitleLabel: Mini-Pack 2 now available!", player.Start("MainMenu"));
            Assert.DoesNotContain("Mini-Pack 2", player.Run("click NoButton"));
            player.Run("click OptionsButton");
            // The display tab starts at 1280*720, and the left and right buttons step down and
            // back.
            Assert.Contains("ResolutionLabel: 1280*720", player.Run("click DisplayTabButton"));
            Assert.Contains("ResolutionLabel: 1024*768", player.Run("click ResolutionLeftButton"));
            Assert.Contains("ResolutionLabel: 1280*720", player.Run("click ResolutionRightButton"));
            // Clicking full screen turns it off both in the dump and on the screen itself.
            Assert.Contains("[FullScreenCheckbox] \"full screen\" (off)", player.Run("click FullScreenCheckbox"));
            Assert.False(UnityEngine.Screen.fullScreen);
            player.Run("click GameplayTabButton");
            // The keyboard hints button shows its current setting in its label.
            Assert.Contains("[KeyboardHintsButton] \"keyboard hints / All\"", player.Run("click KeyboardHintsButton"));
        }

        [Fact]
        public void TheGameViewShowsThePreviousHeroTheDecisionHelpACardsMaximumHPAndReadiesFeedbackFromTheMenu()
        {
            Player player = NewPlayer(NewFolder());
            StartGame(player);
            player.Run("click Hero Panel Fanatic");
            Assert.Contains("CardAmmoDrop/TitleLabel: ammo drop", player.Run("click PreviousHeroButton"));   // Bunker's hand
            player.Run("click CloseHeroDetailButton");
            // The first decision button is clicked before the decision's help is opened.
            player.Run("click buttonPrefab(Clone)#1");
            Assert.Contains("help_gameplay_target-selection(Clone)/Label: choosing targets", player.Run("click DecisionHelpButton"));
            player.Run("click CloseHelpButton");
            player.Run("click CardAmmoDrop0");
            // Choosing the card and confirming leads to Bunker's play prompt with him at 28 HP.
            Assert.Contains("cardsInPlayArea/table/CardBunkerCharacter/HPLabel: 28", TestPlayer.PlayUntil(player, player.Run("click ConfirmButton"), "Bunker, Drag a card"));
            // Clicking the HP marker shows 30 in place of 28.
            Assert.Contains("cardsInPlayArea/table/CardBunkerCharacter/HPLabel: 30", player.Run("click cardsInPlayArea/table/CardBunkerCharacter/HPViolatorSprite"));
            player.Run("click menuButton");
            // Opening the menu readies the feedback panel to take a screenshot.
            Assert.True(UIGameView.Instance.FeedbackPanel.ShouldCaptureScreenshot);
        }

        [Fact]
        public void FeedbackFromTheGameMenuIsSentThoughNoScreenshotIsWritten()
        {
            string folder = NewFolder();
            // The board folder, its list folder and a members file naming tester are written
            // before the Player starts.
            string board = System.IO.Path.Combine(folder, "Trello", "YOUR_TRELLO_BOARD_ID");
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(board, "YOUR_TRELLO_LIST_ID"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(board, "members.txt"), "tester\n");
            Player player = NewPlayer(folder);
            StartGame(player);
            player.Run("click menuButton");   // readies the game view's feedback to take a screenshot
            // The panel is shown on the main thread, where Unity requires game objects to be
            // changed.
            UnityEngine.UnityRuntime.RunOnMainThread(() => UIGameView.Instance.FeedbackPanel.gameObject.SetActive(true));
            player.Run("type TrelloNameInput tester");
            player.Run("type SubjectInput it broke");
            player.Run("type DescriptionInput it broke badly");
            // SendPressed is called directly on the panel.
            player.Run("call FeedbackPanel SendPressed");
            // The wait gives the send time to finish before the status label is checked.
            Assert.Contains("StatusLabel: Feedback sent successfully!", player.Run("wait 12"));
        }
    }
}

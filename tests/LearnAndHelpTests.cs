/*
 * Plays the menus, tutorials, one-shots, feedback and tools through the player as a user would,
 * and checks the screen text returned. NewPlayer stores the player's folder in a static field that
 * SendFeedback and the feedback tests read, so those helpers act on the most recently made player.
 * Two helpers reach into the running program. EndTheGame ends the game view's controller on the
 * main thread. ForgetOneShots resets ScenarioManager's static state through reflection, so a new
 * start reloads what was saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.View;
using Parse;
using UnityPlayer;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// The deck browser, help, learn to play with its tutorial, feedback, the demo menu, the card tester and the Android
    /// splash, played through the player as a user plays them.
    /// </summary>
    public class LearnAndHelpTests
    {
        /// <summary>
        /// Set by each call to NewPlayer.
        /// </summary>
        static string folder;

        static Player NewPlayer() { return TestPlayer.New(folder = TestPlayer.NewFolder("learn-help-tests")); }

        [Fact]
        public void TheDeckBrowserShowsADecksTextsAndCards()
        {
            Player player = NewPlayer();
            player.Start("MainMenu");
            Assert.Contains("[BaronBlade] \"Baron Blade\"", player.Run("click DeckBrowserButton"));
            string detail = player.Run("click BaronBlade");
            Assert.Contains("NameLabel: Baron Blade", detail);
            Assert.Contains("VitalsLabel: Villain, 40 HP", detail);
            string cards = player.Run("click ToggleButton");
            Assert.Contains("CardBacklashField/TitleLabel: backlash field", cards);
            Assert.DoesNotContain("VitalsLabel", cards);   // the texts' panel gives way to the cards
            // NextButton moves on to the next deck, Citizen Dawn.
            Assert.Contains("CardCitizenDawnCharacter/", player.Run("click NextButton"));
            player.Run("click BackButton");
            player.Run("click TheVisionary");
            // The variants button switches the page to the Dark Visionary variant.
            string variant = player.Run("click VariantsButton");
            Assert.Contains("NameLabel: Dark Visionary", variant);
            Assert.Contains("BioLabel: Dark Visionary is a hero deck", variant);
            Assert.StartsWith("== DeckBrowserMenu ==", player.Run("click BackButton"));
        }

        [Fact]
        public void HelpTurnsItsPages()
        {
            Player player = NewPlayer();
            player.Start("MainMenu");
            Assert.Contains("CategoryLabel: Rules", player.Run("click HelpButton"));
            Assert.Contains("the turn", player.Run("click NextPageButton").ToLowerInvariant());
            Assert.Contains("CategoryLabel: Gameplay", player.Run("click GameplayButton"));
        }

        static string StartTutorial(Player player)
        {
            player.Start("MainMenu");
            player.Run("click NewGameButton");
            Assert.StartsWith("== GameIntro", player.Run("click PlayTutorialButton"));
            player.Run("click StartGameButton");
            // Returns the game screen after the wait, with the first tutorial step showing.
            return player.Run("wait 10");
        }

        [Fact]
        public void ATutorialStepWaitsForTheExpectedChoiceAndRefusesAnother()
        {
            Player player = NewPlayer();
            string screen = StartTutorial(player);
            Assert.Contains("Drag Back Fist Strike up to play it.", screen);
            // A drag of the wrong card is refused: the card stays off the table and the hint
            // repeats.
            screen = player.Run("drag CardFlyingSmash cardsInPlayArea");
            Assert.Contains("ActionHintLabel: Legacy, Drag a card up to play it.", screen);
            Assert.DoesNotContain("table/CardFlyingSmash", screen);
            Assert.Contains("table/CardBackFistStrike", player.Run("drag CardBackFistStrike cardsInPlayArea"));
        }

        [Fact]
        public void TheTutorialOfferCanBeDeclinedForNowOrForever()
        {
            Player player = NewPlayer();
            player.Start("MainMenu");
            Assert.Contains("[NeverButton] \"never\"", player.Run("click NewGameButton"));
            Assert.StartsWith("== SetupGame", player.Run("click NotNowButton"));
            player.Start("MainMenu");
            player.Run("click NewGameButton");
            // The choice of Never is kept, so on a later start New Game goes straight to setup.
            player.Run("click NeverButton");
            player.Start("MainMenu");
            Assert.StartsWith("== SetupGame", player.Run("click NewGameButton"));
        }

        /// <summary>Ends the game in the game view as the engine does when it is won or lost.</summary>
        static string EndTheGame(Player player, EndingResult result)
        {
            GameController game = UIGameView.Instance.GameController;
            // GameOver is a coroutine, so it is started on the game view, from the main thread.
            UnityEngine.UnityRuntime.RunOnMainThread(() => UIGameView.Instance.StartCoroutine(game.GameOver(result, "")));
            return player.Run("wait 1");
        }

        [Fact]
        public void TheLearnToPlayEditionsTutorialIsPlayedToItsEndGameInfoScreenAndAnotherGame()
        {
            Player player = NewPlayer();
            Assert.Contains("[PlayTutorialButton] \"learn to play\"", player.Start("LearnToPlayMenu"));
            Assert.Contains("PopupPrefab(Clone)/Label: Welcome!", player.Run("click PlayTutorialButton"));
            player.Run("click StartGameButton");
            string game = player.Run("wait 10");
            Assert.Contains("Drag Back Fist Strike up to play it.", game);
            // PlayUntil keeps playing until the EndGame screen shows.
            string end = TestPlayer.PlayUntil(player, game, "== EndGame");
            Assert.Contains("[LearnToPlayNextButton] \"next\"", end);
            Assert.Contains("wait for you in the full game", player.Run("click LearnToPlayNextButton"));   // won or lost
            Assert.Contains("[FreestyleButton]", player.Run("click PlayAgainButton"));
            Assert.StartsWith("== GameIntro", player.Run("click FreestyleButton"));
            Assert.Empty(player.Errors);
        }

        /// <summary>What quitting the program clears: the one-shots and awards the client keeps in memory.</summary>
        static void ForgetOneShots()
        {
            // Every static non-public field is reset: each Periodical dictionary gets a new empty
            // one, and every other field is set to null.
            foreach (FieldInfo f in typeof(ScenarioManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                f.SetValue(null, f.FieldType == typeof(Dictionary<string, Periodical>) ? new Dictionary<string, Periodical>() : null);
        }

        [Fact]
        public void AWonOneShotShowsItsAwardAndKeepsIt()
        {
            ParseObject scenario = new ParseObject("Scenario"), periodical = new ParseObject("Periodical");
            scenario["villains"] = new List<object> { "BaronBlade" };
            scenario["heroes"] = new List<object> { "Bunker", "Fanatic", "TheWraith" };
            scenario["environments"] = new List<object> { "Megalopolis" };
            periodical["title"] = "today's";
            periodical["scenario"] = scenario;
            // The start lies a minute in the past and the end a week ahead, so the one-shot is
            // current when the menu loads.
            periodical["startDate"] = DateTime.UtcNow.AddMinutes(-1);
            periodical["endDate"] = DateTime.UtcNow.AddDays(7);
            // Saved through Parse so that the main menu finds the one-shot.
            periodical.SaveAsync();
            try
            {
                Player player = NewPlayer();
                // An unplayed one-shot labels the button "new weekly one-shot!".
                Assert.Contains("[PeriodicalGameButton] \"new weekly one-shot!\"", player.Start("MainMenu"));
                player.Run("click PeriodicalGameButton");
                player.Run("click PlayLocalButton");
                player.Run("click StartGameButton");
                player.Run("click StartGameButton");
                // A victory ends the one-shot and shows its award.
                string end = EndTheGame(player, EndingResult.VillainDestroyedVictory);
                Assert.Contains("TitleLabel: today's", end);
                Assert.Contains("AwardLabel: Mint", end);
                ForgetOneShots();   // a new start reads the awards file
                // After the win, the button label changes to "weekly one-shots".
                Assert.Contains("[PeriodicalGameButton] \"weekly one-shots\"", player.Start("MainMenu"));
                Assert.Contains("AwardLabel: Mint", player.Run("click PeriodicalGameButton"));
            }
            finally
            {
                // Deleting the objects and clearing memory keeps this one-shot from showing up for
                // later players.
                periodical.DeleteAsync();
                scenario.DeleteAsync();
                ForgetOneShots();
            }
        }

        static string SendFeedback(Player player)
        {
            // The feedback board is a folder under the player's folder, and its list folder
            // receives the card files.
            string board = Path.Combine(folder, "Trello", "YOUR_TRELLO_BOARD_ID");
            Directory.CreateDirectory(Path.Combine(board, "YOUR_TRELLO_LIST_ID"));
            // The members file names "tester", the name typed below.
            File.WriteAllText(Path.Combine(board, "members.txt"), "tester\n");
            player.Start("MainMenu");
            player.Run("click FeedbackButton");
            player.Run("type TrelloNameInput tester");
            player.Run("type SubjectInput it broke");
            // The input keeps the text exactly as typed, including the leading @.
            Assert.Contains("DescriptionInput = \"@it broke badly\"", player.Run("type DescriptionInput @it broke badly"));
            Assert.Contains("StatusLabel: Feedback sent successfully!", player.Run("click SendButton"));
            // The first card file written to the list folder.
            string card = Directory.GetFiles(Path.Combine(board, "YOUR_TRELLO_LIST_ID"), "*.txt")[0];
            Assert.Contains("Name: it broke", File.ReadAllText(card));
            // The card's path without its extension is the folder that holds its attachments.
            return Path.ChangeExtension(card, null);
        }

        [Fact]
        public void FeedbackSendsACardWithTheZippedLogs()
        {
            Player player = NewPlayer();
            // Both a debug log in the player's folder and the game's log are present before
            // sending.
            File.WriteAllText(Path.Combine(folder, "debug-1.txt"), "a log");
            File.WriteAllText(GameSerializer.GetLogFilePath(), "the game's log");
            string attachments = SendFeedback(player);
            // The debug logs go zipped, and the game's log goes under its own file name.
            Assert.True(File.Exists(Path.Combine(attachments, "multiplayer-debug.zip")));
            Assert.True(File.Exists(Path.Combine(attachments, Path.GetFileName(GameSerializer.GetLogFilePath()))));
        }

        [Fact]
        public void FeedbackWithTheLogMissingStillSendsTheCard()
        {
            Player player = NewPlayer();
            // No game log exists before sending.
            Assert.False(File.Exists(GameSerializer.GetLogFilePath()));
            // With no logs there is no attachments folder, while SendFeedback still found the
            // card.
            Assert.False(Directory.Exists(SendFeedback(player)));
        }

        [Fact]
        public void TheMenusInviteAndMailAndTheEndGameShares()
        {
            Player player = NewPlayer();
            player.Start("MainMenu");
            player.Run("click InviteButton");
            player.Run("click EmailButton");
            // The only check is that inviting and mailing raise no errors.
            Assert.Empty(player.Errors);
            player.Start("EndGame");
            Assert.Contains("ShareResultLabel: Screenshot shared!", player.Run("click ShareButton"));
        }

        [Fact]
        public void TheDemoMenuAndTheCardTesterRun()
        {
            Player player = NewPlayer();
            // The duration starts at 10, and one press raises it to 11.
            Assert.Contains("DemoDurationLabel: 10", player.Start("DemoMenu"));
            Assert.Contains("DemoDurationLabel: 11", player.Run("click IncreaseDurationButton"));
            Assert.StartsWith("== GameIntro", player.Run("click PlayFixedDemoButton"));
            player.Start("CardTesting");
            // Typing a card identifier shows that card's name.
            Assert.Contains("flak cannon", player.Run("type identifierInput FlakCannon"));
            player.Run("click AvatarCaptureButton");
            player.Run("click SuperCaptureButton");
            // The captures are written to the application's persistent data path: the avatar, and
            // one capture each for a Bunker card and Baron Blade's character.
            string data = UnityEngine.Application.persistentDataPath;
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(data, "AvatarTest.jpg")));
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(data, "Capture-Bunker-FlakCannon.png")));
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(data, "Capture-BaronBlade-BaronBladeCharacter.png")));
            Assert.Empty(player.Errors);
        }

        [Fact]
        public void TheAndroidSplashRefusesTheLicence()
        {
            Player player = NewPlayer();
            // A refused licence shows retry and store buttons.
            string screen = player.Start("SplashScreen");
            Assert.Contains("[LicenseRetryButton] \"retry\"", screen);
            Assert.Contains("[StoreButton] \"store\"", screen);
            screen = player.Run("click LicenseRetryButton");
            // Retrying with the licence still refused returns to the splash with the retry button
            // still there.
            Assert.StartsWith("== SplashScreen ==", screen);
            Assert.Contains("[LicenseRetryButton]", screen);
        }
    }
}

/*
 * Plays the client the way a user does, through the Player's typed commands ("click",
 * "rightclick", "doubleclick", "wait"), and checks the screen text each command returns for widget
 * paths and labels. StartGame is the path every test shares: main menu, new game, deck choice with
 * a fixed seed, then start. Each test then sends more commands to the same Player, so the screen
 * carries over from one call to the next.
 */
using Handelabra.Sentinels.View;
using UnityPlayer;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// The client played through the player as a user plays it: typed commands in, the screen's text out.
    /// </summary>
    public class PlayerTests
    {
        /// <summary>
        /// Each call makes a new random folder under the temp path, so no two Players share data.
        /// </summary>
        static Player NewPlayer() { return TestPlayer.New(TestPlayer.NewFolder("player-tests")); }

        /// <summary>From the main menu to a started game of Baron Blade, Bunker, Fanatic, The Wraith and Megalopolis.</summary>
        static string StartGame(Player player)
        {
            // Each step asserts that the button it clicks next is on screen, so a failure points
            // at the screen where navigation went wrong.
            Assert.Contains("[NewGameButton] \"new game\"", player.Start("MainMenu"));
            Assert.Contains("[NotNowButton] \"not now\"", player.Run("click NewGameButton"));
            string setup = player.Run("click NotNowButton");
            Assert.Contains("BaronBlade/TitleLabel: baron blade", setup);
            Assert.DoesNotContain("Legacy/", setup);   // an expansion's deck, not purchased
            NewGameDataContainer.Instance.RandomSeed = 1;   // seeded, so each run plays the same game
            foreach (string deck in new[] { "BaronBlade", "Bunker", "Fanatic", "TheWraith", "Megalopolis" })
                player.Run("click " + deck);
            Assert.Contains("StartGameButton] \"start game\"", player.Run("click FightButton"));
            Assert.Contains("GameView ==", player.Run("click StartGameButton"));
            // The second click on StartGameButton comes after the game view is up; its result is
            // not checked.
            player.Run("click StartGameButton");
            return player.Run("wait 5");   // the villain's opening
        }

        [Fact]
        public void MainMenuStartsAGameWithTheChosenDecks()
        {
            string game = StartGame(NewPlayer());
            // The panel prefixes check that each deck was chosen and shown in the panel for its
            // kind of turn taker.
            foreach (string panel in new[] { "Villain Panel BaronBlade/", "Hero Panel Bunker/", "Hero Panel Fanatic/", "Hero Panel TheWraith/", "Environment Panel Megalopolis/" })
                Assert.Contains(panel, game);
            Assert.Contains("hudBar/NameLabel: Baron Blade", game);
            Assert.Contains("CardMobileDefensePlatform/TitleLabel: mobile defense platform", game);
        }

        [Fact]
        public void AClickedAnswerIsCarriedOut()
        {
            Player player = NewPlayer();
            // StartGame's screen ends on a decision about which player discards first.
            Assert.Contains("Select the 1st player to discard a card", StartGame(player));
            // The answer button marked #1 is the one whose choice names Bunker, as the screen that
            // follows shows.
            Assert.Contains("Bunker, Discard a Card", player.Run("click buttonPrefab(Clone)#1"));
            player.Run("click CardAmmoDrop0");
            // Choosing a card, then confirming, carries out the discard: one card in Bunker's
            // discard pile and three left in his hand.
            string screen = player.Run("click ConfirmButton");
            Assert.Contains("Hero Panel Bunker/discardPile/label: 1", screen);
            Assert.Contains("Hero Panel Bunker/characterPanelHud/cardsInHandLabel: 3", screen);
        }

        [Fact]
        public void ARightClickOrADoubleClickShowsACardFullSize()
        {
            Player player = NewPlayer();
            StartGame(player);
            Assert.Contains("CardContainer/CardBaronBladeCharacter/", player.Run("rightclick CardBaronBladeCharacter"));
            // BlockingButton is clicked to close the first full-size view before the second card
            // is tried.
            player.Run("click BlockingButton");
            Assert.Contains("CardContainer/CardBunkerCharacter/", player.Run("doubleclick CardBunkerCharacter"));
            // Errors holds the problems the player met while running commands; neither gesture may
            // add any.
            Assert.Empty(player.Errors);
        }
    }
}

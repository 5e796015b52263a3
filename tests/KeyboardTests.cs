/*
 * Drives the player's menus with key commands and checks the screen text that each command
 * returns. In that text a button appears as its name in brackets, so finding or missing a
 * bracketed name tells which screen or panel is showing. Each test makes its player over a folder
 * from NewFolder and starts at the main menu.
 */
using Handelabra.Sentinels.View;
using UnityPlayer;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>Keyboard play through the player: the keys move the selection and Confirm presses the selected button.</summary>
    public class KeyboardTests
    {
        /// <summary>
        /// Each call makes a new player over a new folder.
        /// </summary>
        static Player NewPlayer() { return TestPlayer.New(TestPlayer.NewFolder("keyboard-tests")); }

        [Fact]
        public void KeysMoveTheMainMenuSelectionAndConfirmPressesIt()
        {
            Player player = NewPlayer();
            player.Start("MainMenu");
            player.Run("click OptionsButton");
            // When the close button is absent from the text, the options panel has closed.
            Assert.DoesNotContain("[CloseOptionsButton]", player.Run("click CloseOptionsButton"));
            // Right moves the selection off Options, so Confirm does not reopen it. Left brings
            // the selection back, and Confirm opens it.
            player.Run("key RightArrow");
            Assert.DoesNotContain("[CloseOptionsButton]", player.Run("key Confirm"));
            player.Run("key LeftArrow");
            Assert.Contains("[CloseOptionsButton]", player.Run("key Confirm"));
            // No link leads down from New Game: the buttons' positions do.
            player.Start("MainMenu");
            // Down from New Game lands on the one-shot button, and pressing it opens the
            // periodical games screen.
            player.Run("key DownArrow");
            Assert.Contains("== PeriodicalGames ==", player.Run("key Confirm"));
            player.Start("MainMenu");
            // After a fresh start the selection is on New Game, so Confirm brings up the tutorial
            // offer.
            Assert.Contains("[NotNowButton]", player.Run("key Confirm"));
            Assert.Contains("[FightButton]", player.Run("click NotNowButton"));
        }

        [Fact]
        public void KeysPickTheDecksAndStartTheGameInTheSetup()
        {
            Player player = NewPlayer();
            player.Start("MainMenu");
            player.Run("click NewGameButton");
            Assert.Contains("[FightButton]", player.Run("click NotNowButton"));
            // The first villain has the focus: pick it, then three heroes and an environment, then fight.
            string screen = null;
            // Each word names a key. Every key but Confirm gets "Arrow" appended, so Left becomes
            // LeftArrow. screen keeps only the result of the last key.
            foreach (string key in "Confirm Left Down Down Confirm Left Confirm Left Left Confirm Left Left Left Down Down Down Confirm Down Confirm".Split(' '))
                screen = player.Run("key " + (key == "Confirm" ? key : key + "Arrow"));
            Assert.Contains("StartGameButton] \"start game\"", screen);
            // Exactly three heroes were picked by the sequence.
            Assert.Equal(3, NewGameDataContainer.Instance.HeroIdentifiers.Count);
        }

        [Fact]
        public void AnItemKeyAnswersTheListedDecisionInTheGameView()
        {
            Player player = NewPlayer();
            player.Start("MainMenu");
            player.Run("click NewGameButton");
            player.Run("click NotNowButton");
            // A fixed seed makes the same game, and so the same first decision, come up on each
            // run.
            NewGameDataContainer.Instance.RandomSeed = 1;
            foreach (string cmd in new[] { "BaronBlade", "Bunker", "Fanatic", "TheWraith", "Megalopolis", "FightButton", "StartGameButton", "StartGameButton" })
                player.Run("click " + cmd);
            Assert.Contains("Select the 1st player to discard a card", player.Run("wait 5"));
            // Item1 answers with the first listed option, Bunker.
            Assert.Contains("Bunker, Discard a Card", player.Run("key Item1"));
        }
    }
}

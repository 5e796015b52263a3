using System.Collections.Generic;
using System.Text.RegularExpressions;
using Handelabra.Sentinels.View;
using UnityPlayer;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>
    /// The client played through the player as a user plays it: typed commands in, the screen's text out. All player
    /// tests stay in this class, since the Unity runtime they drive is static.
    /// </summary>
    public class PlayerTests
    {
        static Player NewPlayer() { return TestPlayer.New(TestPlayer.NewFolder("player-tests")); }

        /// <summary>From the main menu to a started game of Baron Blade, Bunker, Fanatic, The Wraith and Megalopolis.</summary>
        static string StartGame(Player player)
        {
            Assert.Contains("[NewGameButton] \"new game\"", player.Start("MainMenu"));
            Assert.Contains("[NotNowButton] \"not now\"", player.Run("click NewGameButton"));
            string setup = player.Run("click NotNowButton");
            Assert.Contains("BaronBlade/TitleLabel: baron blade", setup);
            Assert.DoesNotContain("Legacy/", setup);   // an expansion's deck, not purchased
            NewGameDataContainer.Instance.RandomSeed = 1;   // seeded, so each run plays the same game
            foreach (string deck in new[] { "BaronBlade", "Bunker", "Fanatic", "TheWraith", "Megalopolis" })
                player.Run("click " + deck);
            Assert.Contains("[StartGameButton] \"start game\"", player.Run("click FightButton"));
            Assert.StartsWith("== GameView ==", player.Run("click StartGameButton"));
            player.Run("click StartGameButton");
            return player.Run("wait 5");   // the villain's opening
        }

        [Fact]
        public void MainMenuStartsAGameWithTheChosenDecks()
        {
            string game = StartGame(NewPlayer());
            foreach (string panel in new[] { "Villain Panel BaronBlade/", "Hero Panel Bunker/", "Hero Panel Fanatic/", "Hero Panel TheWraith/", "Environment Panel Megalopolis/" })
                Assert.Contains(panel, game);
            Assert.Contains("hudBar/NameLabel: Baron Blade", game);
            Assert.Contains("CardMobileDefensePlatform/TitleLabel: mobile defense platform", game);
        }

        [Fact]
        public void AClickedAnswerIsCarriedOut()
        {
            Player player = NewPlayer();
            Assert.Contains("Select the 1st player to discard a card", StartGame(player));
            Assert.Contains("Bunker, Discard a Card", player.Run("click buttonPrefab(Clone)#1"));
            player.Run("click CardAmmoDrop0");
            string screen = player.Run("click ConfirmButton");
            Assert.Contains("Hero Panel Bunker/discardPile/label: 1", screen);
            Assert.Contains("Hero Panel Bunker/characterPanelHud/cardsInHandLabel: 3", screen);
        }

        [Fact]
        public void GameOverShowsTheEndGameScreenAndItsMainMenuButton()
        {
            Player player = NewPlayer();
            string screen = StartGame(player);
            HashSet<string> tried = new HashSet<string>();
            string last = null, hint = null;
            for (int i = 0; i < 400 && !screen.StartsWith("== EndGame =="); i++)
            {
                string now = Regex.Match(screen, "(ActionHintLabel|titleLabel|PhaseLabel): .*").Value;
                if (now != hint) tried.Clear();
                hint = now;
                string command = FirstOffer(screen, last, tried) ?? "wait 5";
                screen = player.Run(last = command);
                if (!screen.StartsWith("==")) screen = player.Run("screen");
            }
            Assert.Matches("DescriptionLabel: you (win|lose)!", screen);
            Assert.Contains("NameLabel#1: Bunker", screen);
            Assert.StartsWith("== MainMenu ==", player.Run("click MainMenuButton"));
        }

        /// <summary>What a user answers with the first thing the screen offers: a listed answer, the yes button,
        /// the first card of a choice (then confirm), a card dragged from the hand into play or to the trash, the
        /// power on the hero's card, else the skip button.</summary>
        static string FirstOffer(string screen, string last, HashSet<string> tried)
        {
            Match m = Regex.Match(screen, @"\[((buttonPrefab|DamageTypeButtonPrefab)\(Clone\)(#1)?)\]");
            if (m.Success) return "click " + m.Groups[1].Value;
            if (screen.Contains("[YesButton]")) return "click YesButton";
            m = Regex.Match(screen, @"(?m)^\s*(Card\w+?\d+)/");
            if (m.Success) return last == "click " + m.Groups[1].Value ? "click ConfirmButton" : "click " + m.Groups[1].Value;
            m = Regex.Match(screen, "ActionHintLabel: (.*), Drag a card (up to play it|to the trash)");
            if (m.Success)
                foreach (Match card in Regex.Matches(screen, @"(?m)^\s*(Card\w+)/TitleLabel"))
                    if (!card.Groups[1].Value.EndsWith("Character") && tried.Add(card.Groups[1].Value))
                        return "drag " + card.Groups[1].Value + (m.Groups[2].Value.StartsWith("up") ? " cardsInPlayArea" : " Hero Panel " + m.Groups[1].Value.Replace(" ", "") + "/discardPile");
            m = Regex.Match(screen, @"(cardsInPlayArea/table/Card\w+Character)/");
            if (screen.Contains("to use its power") && m.Success && tried.Add(m.Groups[1].Value)) return "click " + m.Groups[1].Value;
            return screen.Contains("[skipButton]") ? "click skipButton" : null;
        }

        [Fact]
        public void ARightClickOrADoubleClickShowsACardFullSize()
        {
            Player player = NewPlayer();
            StartGame(player);
            Assert.Contains("CardContainer/CardBaronBladeCharacter/", player.Run("rightclick CardBaronBladeCharacter"));
            player.Run("click BlockingButton");
            Assert.Contains("CardContainer/CardBunkerCharacter/", player.Run("doubleclick CardBunkerCharacter"));
            Assert.Empty(player.Errors);
        }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Handelabra.Sentinels.View;
using UnityPlayer;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>Starts the player as the client's tests drive it: on a fresh data folder, with short frames and
    /// settling, and (unless told not to) the options screen's fastest animation, text and full-card settings.</summary>
    public static class TestPlayer
    {
        public static string NewFolder(string area)
        {
            return Path.Combine(Path.GetTempPath(), area, Path.GetRandomFileName());
        }

        public static Player New(string folder, bool fastest = true)
        {
            Player player = new Player(folder);
            player.Step = 0.25f;
            player.SettleSeconds = 3f;
            if (!fastest) return player;
            PlayerPrefsX.SetFloat(GameConstants.AnimationSpeedKey, 0f);
            PlayerPrefsX.SetFloat(GameConstants.TextDurationKey, 0f);
            PlayerPrefsX.SetFloat(GameConstants.FullCardDurationKey, 0f);
            return player;
        }

        /// <summary>Answers what the game asks as a user would, with the first thing the screen offers (a listed answer,
        /// yes, the first card offered then confirm, a card of the hand not yet tried dragged into play or to the trash,
        /// the power on the hero's card, else skip), until the screen shows the pattern.</summary>
        public static string PlayUntil(Player player, string screen, string pattern)
        {
            HashSet<string> tried = new HashSet<string>();
            string last = null, hint = null;
            for (int i = 0; i < 400 && !Regex.IsMatch(screen, pattern); i++)
            {
                string now = Regex.Match(screen, "(ActionHintLabel|titleLabel|PhaseLabel): .*").Value;
                if (now != hint) tried.Clear();
                hint = now;
                Match m = Regex.Match(screen, @"\[((buttonPrefab|DamageTypeButtonPrefab)\(Clone\)(#1)?)\]");
                Match card = Regex.Match(screen, @"(?m)^\s*(Card\w+?\d+)/");
                Match hand = Regex.Match(screen, @"ActionHintLabel: ([^,\n]*), Drag a card (up to play it|to the trash)(.*?)\n(Card\w+Character|Villain Panel)", RegexOptions.Singleline);
                Match drag = Regex.Matches(hand.Groups[3].Value, @"\n(Card[A-Za-z]+)/TitleLabel").FirstOrDefault(c => tried.Add(c.Groups[1].Value));
                string to = hand.Groups[2].Value.StartsWith("up") ? " cardsInPlayArea" : " Hero Panel " + hand.Groups[1].Value.Replace(" ", "") + "/discardPile";
                Match power = Regex.Match(screen, @"to use its power(?s:.*?)\n(cardsInPlayArea/table/Card\w+Character)/");
                string command = m.Success ? "click " + m.Groups[1].Value : screen.Contains("[YesButton]") ? "click YesButton"
                    : card.Success ? (last == "click " + card.Groups[1].Value ? "click ConfirmButton" : "click " + card.Groups[1].Value)
                    : drag != null ? "drag " + drag.Groups[1].Value + to
                    : power.Success && tried.Add(power.Groups[1].Value) ? "click " + power.Groups[1].Value
                    : screen.Contains("[skipButton]") ? "click skipButton" : "wait 5";
                screen = player.Run(last = command);
            }
            return screen;
        }
    }
}

using System.IO;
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
    }
}

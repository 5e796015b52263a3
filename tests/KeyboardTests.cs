using System.IO;
using Handelabra.Sentinels.View;
using UnityPlayer;
using Xunit;

namespace Handelabra.Sentinels.Tests
{
    /// <summary>Keyboard play through the player: the keys move the selection and Confirm presses the selected button.</summary>
    public class KeyboardTests
    {
        [Fact]
        public void KeysMoveTheMainMenuSelectionAndConfirmPressesIt()
        {
            Player player = new Player(Path.Combine(Path.GetTempPath(), "keyboard-tests", Path.GetRandomFileName()));
            player.Step = 0.25f;
            player.SettleSeconds = 3f;
            player.Start("MainMenu");
            player.Run("click OptionsButton");
            Assert.DoesNotContain("[CloseOptionsButton]", player.Run("click CloseOptionsButton"));
            player.Run("key RightArrow");
            Assert.DoesNotContain("[CloseOptionsButton]", player.Run("key Confirm"));
            player.Run("key LeftArrow");
            Assert.Contains("[CloseOptionsButton]", player.Run("key Confirm"));
            player.Start("MainMenu");
            Assert.Contains("[NotNowButton]", player.Run("key Confirm"));
            Assert.Contains("[FightButton]", player.Run("click NotNowButton"));
        }
    }
}

/*
 * How the game is played: single player, pass and play, or multiplayer.
 */
namespace Handelabra.Sentinels.Engine.Controller
{
    public enum PlayerMode
    {
        SinglePlayer,
        PassAndPlay,
        MultiPlayer
    }
}

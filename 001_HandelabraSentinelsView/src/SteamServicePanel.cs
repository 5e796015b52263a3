/*
 * Adds no members; it is MultiplayerServicePanel under its own type name.
 */
namespace Handelabra.Sentinels.View
{
    public class SteamServicePanel : MultiplayerServicePanel
    {
    }
}

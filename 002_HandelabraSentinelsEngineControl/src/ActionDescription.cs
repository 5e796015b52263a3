/*
 * Descriptions an action can carry: Unspecified or DamageTaken.
 */
namespace Handelabra.Sentinels.Engine.Controller
{
    public enum ActionDescription
    {
        Unspecified,
        DamageTaken
    }
}

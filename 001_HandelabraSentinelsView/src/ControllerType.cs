/*
 * The two kinds of input the player can be using.
 */
namespace Handelabra.Sentinels.View
{
    public enum ControllerType
    {
        Mouse,
        Keyboard,
    }
}

/*
 * The directions a card location's scroll bar can run, or none.
 */
namespace Handelabra.Sentinels.View
{
    public enum CardLocationScrollBarDirection
    {
        None,
        Horizontal,
        Vertical,
    }
}

/*
 * Priority levels in the order High, Medium, Low, as passed to SendMessage.
 */
namespace Handelabra.Sentinels.Engine
{
    public enum Priority
    {
        High,
        Medium,
        Low,
    }
}

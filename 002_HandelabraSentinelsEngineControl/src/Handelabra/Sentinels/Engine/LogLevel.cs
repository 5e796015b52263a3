/*
 * Log levels in the order Debug, Warning and Error, then None.
 */
namespace Handelabra.Sentinels.Engine
{
    public enum LogLevel
    {
        Debug,
        Warning,
        Error,
        None,
    }
}

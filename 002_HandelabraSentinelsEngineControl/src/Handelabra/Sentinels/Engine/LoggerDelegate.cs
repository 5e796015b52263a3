/*
 * Delegate that receives one log message string and returns nothing.
 */
namespace Handelabra.Sentinels.Engine
{
    public delegate void LoggerDelegate(string message);
}

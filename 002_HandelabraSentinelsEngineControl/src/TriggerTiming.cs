/*
 * Trigger timing, either Before or After; ITrigger exposes it as Timing.
 */
namespace Handelabra.Sentinels.Engine.Controller
{
    public enum TriggerTiming
    {
        Before,
        After,
    }
}

/*
 * Two-value choice between Before and After.
 */
namespace Handelabra.Sentinels.Engine.Model
{
    public enum BeforeOrAfter
    {
        Before,
        After,
    }
}

/*
 * Three-way setting with the values Always, Smart and Never.
 */
namespace Handelabra.Sentinels.Engine
{
    public enum AlwaysSmartNever
    {
        Always,
        Smart,
        Never,
    }
}

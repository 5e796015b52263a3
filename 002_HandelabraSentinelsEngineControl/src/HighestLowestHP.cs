/*
 * Choice between the highest and the lowest HP.
 */
namespace Handelabra.Sentinels.Engine.Controller
{
    public enum HighestLowestHP
    {
        HighestHP,
        LowestHP,
    }
}

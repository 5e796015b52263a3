/*
 * Kinds of card controller list; AddsPowers is the only value.
 */
namespace Handelabra.Sentinels.Engine.Controller
{
    public enum CardControllerListType
    {
        AddsPowers,
    }
}

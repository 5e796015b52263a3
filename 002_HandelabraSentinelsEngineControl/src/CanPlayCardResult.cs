/*
 * Result of a can-play check: CanPlay, or one of six reasons it cannot.
 */
namespace Handelabra.Sentinels.Engine.Controller
{
    public enum CanPlayCardResult
    {
        CanPlay,
        CannotBecauseUnknown,
        CannotBecauseLimitedAndInPlay,
        CannotBecauseCardText,
        CannotBecauseOtherCard,
        CannotBecauseStatusEffect,
        CannotBecauseAlreadyInPlay,
    }
}

using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.Engine.Model
{
    /// <summary>
    /// The steps of a turn, in the order they happen.
    /// </summary>
    public enum Phase
    {
        Start,
        DrawCard,
        PlayCard,
        UseIncapacitatedAbility,
        UsePower,
        End,
        /// <summary>
        /// Not steps of a turn: Undefined stands for no phase (before the first turn), and
        /// OutOfPlay is a name the client's undo file keys may end with.
        /// </summary>
        Undefined,
        OutOfPlay,
    }
}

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
    }
}

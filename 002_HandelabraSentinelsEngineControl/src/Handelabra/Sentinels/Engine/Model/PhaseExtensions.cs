/*
 * Maps each Phase value to the display label used by TurnPhase.FriendlyPhaseName, which then
 * rewrites the play, power and draw labels when the count is above one.
 */
namespace Handelabra.Sentinels.Engine.Model
{
    public static class PhaseExtensions
    {
        public static string ToFriendlyString(this Phase me)
        {
            switch (me)
            {
                case Phase.Start:
                    return "Start of Turn";
                case Phase.DrawCard:
                    return "Draw a Card";
                case Phase.PlayCard:
                    return "Play a Card";
                case Phase.UseIncapacitatedAbility:
                    return "Use an Incapacitated Ability";
                case Phase.UsePower:
                    return "Use a Power";
                case Phase.End:
                    return "End of Turn";
                default:
                    // Phase values not listed above show as "Unknown".
                    return "Unknown";
            }
        }
    }
}

/*
 * Holds a player's automation settings, each an AlwaysSmartNever choice that starts at Smart:
 * drawing cards, ordering HP gain, making targets and ordering hand discards.
 */
using Handelabra.Sentinels.Engine;

namespace Handelabra.Sentinels.Engine
{
    public class PlayerPolicies
    {
        public AlwaysSmartNever AutoDrawCards = AlwaysSmartNever.Smart;

        public AlwaysSmartNever AutoDecideGainHPOrder = AlwaysSmartNever.Smart;

        public AlwaysSmartNever AutoMakeTargets = AlwaysSmartNever.Smart;

        public AlwaysSmartNever AutoDecideHandDiscardOrder = AlwaysSmartNever.Smart;

        public PlayerPolicies()
        {
        }
    }
}

/*
 * Declares a UI action whose only member is a constructor with an empty body.
 */
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
    public class UIUseIncapacitatedAbilityAction : UIGameAction
    {
        public UIUseIncapacitatedAbilityAction(GameAction action)
        {
        }
    }
}

/*
 * Declares a UIGameAction subclass with just an empty constructor, adding no behavior of its own.
 */
using UnityEngine;

using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public class UIMessageAction : UIGameAction
    {
        public UIMessageAction()
        {
        }
    }
}

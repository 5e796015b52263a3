/*
 * Delegate that takes a GameAction and returns a coroutine to run.
 */
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    public delegate IEnumerator GameControllerActionEvent(GameAction action);
}

/*
 * Delegate that takes a MessageAction and returns a coroutine to run.
 */
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    public delegate IEnumerator GameControllerMessageEvent(MessageAction action);
}

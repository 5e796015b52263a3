/*
 * Delegate that runs the given coroutine and returns an object.
 */
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    public delegate object GameControllerCoroutineRunner(IEnumerator coroutine);
}

/*
 * Delegate that takes an IDecision and returns a coroutine to run.
 */
using System.Collections;

namespace Handelabra.Sentinels.Engine.Controller
{
    public delegate IEnumerator GameControllerDecisionEvent(IDecision decision);
}

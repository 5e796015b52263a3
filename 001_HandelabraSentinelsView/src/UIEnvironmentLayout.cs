/*
 * Environment layout; all panel placement, clearing and card spawning comes from
 * UITurnTakerLayout.
 */
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public class UIEnvironmentLayout : UITurnTakerLayout
    {
        void Start()
        {
        }
    }
}

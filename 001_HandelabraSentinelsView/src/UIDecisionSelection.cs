using System;
using UnityEngine;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
    public class UIDecisionSelection : MonoBehaviour
    {
        /// <summary>
        /// The decision that is associated with this UI element
        /// </summary>
        [NonSerialized]
        public IDecision Decision;
        /// <summary>
        /// A list of decisions for which this UI element can serve.
        /// </summary>
        [NonSerialized]
        public IEnumerable<IDecision> DecisionGroup;

        /// <summary>
        /// Called by message name, so renaming breaks the click.
        /// </summary>
        private void OnClick()
        {
            DebugLogger.Log("UIDecisionSelection OnClick()", null);
            // The selection runs as a coroutine on this component, so it stops if this object is
            // destroyed or disabled before it finishes.
            StartCoroutine(UIGameView.Instance.SelectDecision(Decision, DecisionGroup));
        }
    }
}

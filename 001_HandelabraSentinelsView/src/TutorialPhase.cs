/*
 * A scripted phase entry. BeforeTransition defaults to true when absent and tells
 * TutorialTurn.FindPhase which side of the phase change the popups belong to.
 */
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public class TutorialPhase : TutorialPopupEvent
    {
        public TutorialPhase(Boomlagoon.JSON.JSONObject jsonObject)
            : base(jsonObject)
        {
            BeforeTransition = jsonObject.ContainsKey("beforeTransition") ? jsonObject.GetBoolean("beforeTransition") : true;
        }

        public bool BeforeTransition { get; private set; }
    }
}

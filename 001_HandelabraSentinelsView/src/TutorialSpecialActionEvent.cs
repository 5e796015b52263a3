/*
 * A scripted reaction to a tutorial special action. It adds a required action name and an optional
 * parameter. TutorialTurn.FindSpecialActionEvents must match both, along with the active phase.
 */
using System;
using System.Text;
using Boomlagoon.JSON;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public class TutorialSpecialActionEvent : TutorialPopupEvent
    {
        public TutorialSpecialActionEvent(JSONObject jsonObject)
            : base(jsonObject)
        {
            this.SpecialAction = (TutorialSpecialAction)Enum.Parse(typeof(TutorialSpecialAction), jsonObject.GetString("specialAction"));
            if (jsonObject.ContainsKey("parameter"))
            {
                // Parameter stays null when absent and is compared with string equality, so it
                // then matches only a null parameter.
                this.Parameter = jsonObject.GetString("parameter");
            }
        }

        public TutorialSpecialAction SpecialAction { get; private set; }

        public string Parameter { get; private set; }
    }
}

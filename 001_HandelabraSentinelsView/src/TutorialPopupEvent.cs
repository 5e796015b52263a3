/*
 * Base for scripted tutorial entries. It reads the required phase name and the optional popups and
 * interaction hint that phases, decisions and special actions all share. The popup list is created
 * before any key is read, so Popups is empty rather than null when "popups" is missing. A missing
 * or unknown "interactionHint" leaves InteractionHint at the enum's zero value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public class TutorialPopupEvent
    {
        public TutorialPopupEvent(Boomlagoon.JSON.JSONObject jsonObject)
        {
            _popups = new List<TutorialPopup>();
            // Enum.Parse throws on an unknown phase name, which aborts the subclass constructor
            // too.
            Phase = (Phase)Enum.Parse(typeof(Phase), jsonObject.GetString("phase"));

            if (jsonObject.ContainsKey("popups"))
            {
                var popups = jsonObject.GetArray("popups");
                foreach (var popupValue in popups)
                {
                    TutorialPopup popup = new TutorialPopup(popupValue.Obj);
                    _popups.Add(popup);
                }
            }

            if (jsonObject.ContainsKey("interactionHint"))
            {
                this.InteractionHint = (TutorialInteractionHint)Enum.Parse(typeof(TutorialInteractionHint), jsonObject.GetString("interactionHint"));
            }
        }

        private List<TutorialPopup> _popups;

        public Phase Phase { get; private set; }

        /// <summary>
        /// Retrieves the popups associated with this phase. This may be empty if there are no popups for the phase.
        /// </summary>
        public IEnumerable<TutorialPopup> Popups
        {
            get { return _popups; }
        }

        public TutorialInteractionHint InteractionHint { get; private set; }
    }
}

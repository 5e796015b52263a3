/*
 * Reads one scripted decision from a tutorial JSON object. On top of the phase, popups and hint
 * read by TutorialPopupEvent, it holds the selection type it must match and optional restrictions
 * and behaviour flags. TutorialTurn.FindDecisions picks entries by selection type, active phase
 * and sequence index. Absent keys leave the nullable properties null, the booleans false and SFX
 * null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public class TutorialDecision : TutorialPopupEvent
    {
        public TutorialDecision(JSONObject jsonObject)
            : base(jsonObject)
        {
            _selectionPopups = new List<TutorialPopup>();
            // "selectionType" is required, and Enum.Parse throws on a name the enum lacks. The
            // exception reaches TutorialDataModel's constructor, which logs it and stops parsing.
            this.SelectionType = (SelectionType)Enum.Parse(typeof(SelectionType), jsonObject.GetString("selectionType"));
            if (jsonObject.ContainsKey("restrictCardIdentifier"))
            {
                this.RestrictCardIdentifier = jsonObject.GetString("restrictCardIdentifier");
            }
            if (jsonObject.ContainsKey("restrictAnswerIndex"))
            {
                // JSON numbers arrive as double and the cast truncates, so 2.9 becomes answer
                // index 2.
                this.RestrictAnswerIndex = (int)jsonObject.GetNumber("restrictAnswerIndex");
            }
            if (jsonObject.ContainsKey("restrictToSkip"))
            {
                this.RestrictToSkip = jsonObject.GetBoolean("restrictToSkip");
            }

            // These popups are kept apart from the base Popups list and are empty, never null,
            // when the key is missing.
            if (jsonObject.ContainsKey("selectionPopups"))
            {
                var popups = jsonObject.GetArray("selectionPopups");
                foreach (var popupValue in popups)
                {
                    TutorialPopup popup = new TutorialPopup(popupValue.Obj);
                    _selectionPopups.Add(popup);
                }
            }

            // The JSON keys "clearAfter" and "endTutorial" feed ClearPopupsAfter and
            // EndTutorialAfter, so the names differ between file and code.
            if (jsonObject.ContainsKey("clearAfter"))
            {
                this.ClearPopupsAfter = jsonObject.GetBoolean("clearAfter");
            }

            if (jsonObject.ContainsKey("sequenceIndex"))
            {
                // When the key is absent this stays null. Under C# lifted equality a null never
                // equals a non-null index, so such an entry matches only decisions without one.
                this.SequenceIndex = (int)jsonObject.GetNumber("sequenceIndex");
            }

            if (jsonObject.ContainsKey("enforcedInteraction"))
            {
                EnforcedInteraction = jsonObject.GetBoolean("enforcedInteraction");
            }

            if (jsonObject.ContainsKey("canBeIgnored"))
            {
                this.CanBeIgnored = jsonObject.GetBoolean("canBeIgnored");
            }

            if (jsonObject.ContainsKey("disableButtons"))
            {
                this.DisableButtons = jsonObject.GetBoolean("disableButtons");
            }

            if (jsonObject.ContainsKey("sfx"))
            {
                this.SFX = jsonObject.GetString("sfx");
            }

            if (jsonObject.ContainsKey("endTutorial"))
            {
                this.EndTutorialAfter = jsonObject.GetBoolean("endTutorial");
            }
        }

        public SelectionType SelectionType { get; private set; }

        public string RestrictCardIdentifier { get; private set; }

        public int? RestrictAnswerIndex { get; private set; }

        public bool RestrictToSkip { get; private set; }

        public int? SequenceIndex { get; private set; }

        public bool ClearPopupsAfter { get; private set; }

        public bool EnforcedInteraction { get; private set; }

        public bool CanBeIgnored { get; private set; }

        public bool DisableButtons { get; private set; }

        public string SFX { get; private set; }

        public bool EndTutorialAfter { get; private set; }

        private List<TutorialPopup> _selectionPopups;

        public IEnumerable<TutorialPopup> SelectionPopups
        {
            get { return _selectionPopups; }
        }
    }
}

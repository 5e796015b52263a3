/*
 * Holds one tutorial popup: speaker, localized text, timing, flags, and screen placement as
 * fractional anchors. The JSON constructor reads each key only when present. Text comes from the
 * "Tutorial/" term in I2 Localization and falls back to the raw key when the translation is empty.
 * The left, right, top and bottom shortcuts run after the explicit anchors and overwrite them with
 * presets built from the padding constants.
 */
using System;
using System.Collections.Generic;
using System.Text;
using I2.Loc;

namespace Handelabra.Sentinels.View
{
    public class TutorialPopup
    {
        /// <summary>
        /// Three of these are distances from an edge or from the centre. RightPadding is used
        /// directly as the right anchor value, 0.98, rather than as a margin.
        /// </summary>
        private static float LeftPadding = 0.05f;
        private static float RightPadding = 0.98f;
        private static float CenterPadding = 0.05f;
        private static float VerticalPadding = 0.05f;

        public TutorialPopup(Boomlagoon.JSON.JSONObject jsonObject)
        {
            if (jsonObject.ContainsKey("speaker"))
            {
                SpeakerIdentifier = jsonObject.GetString("speaker");
            }

            if (jsonObject.ContainsKey("n"))
            {
                // The JSON double is truncated into the nullable int, so 1.0 gives speaker number
                // 1.
                SpeakerNumber = (int?)jsonObject.GetNumber("n");
            }

            if (jsonObject.ContainsKey("text"))
            {
                string textKey = jsonObject.GetString("text");
                string translation = LocalizationManager.GetTermTranslation("Tutorial/" + textKey, false);
                // Only an empty result falls back to the untranslated key, so a term missing from
                // the localization data shows its key text.
                if (translation != string.Empty)
                {
                    textKey = translation;
                }
                // Each {BR} becomes a platform newline, so "Hi{BR}there" shows on two lines.
                Text = textKey.Replace("{BR}", Environment.NewLine);
            }

            if (jsonObject.ContainsKey("duration"))
            {
                Duration = jsonObject.GetNumber("duration");
            }

            if (jsonObject.ContainsKey("tapToContinue"))
            {
                TapToContinue = jsonObject.GetBoolean("tapToContinue");
            }

            if (jsonObject.ContainsKey("anchorLeft"))
            {
                AnchorLeft = (float?)jsonObject.GetNumber("anchorLeft");
            }

            if (jsonObject.ContainsKey("anchorRight"))
            {
                AnchorRight = (float?)jsonObject.GetNumber("anchorRight");
            }

            if (jsonObject.ContainsKey("anchorTop"))
            {
                AnchorTop = (float?)jsonObject.GetNumber("anchorTop");
            }

            if (jsonObject.ContainsKey("anchorBottom"))
            {
                AnchorBottom = (float?)jsonObject.GetNumber("anchorBottom");
            }

            // "left" is applied after "right", so when both are true the left preset wins. Right
            // spans 0.55 to 0.98 and left spans 0.05 to 0.45, replacing any anchorLeft or
            // anchorRight.
            if (jsonObject.ContainsKey("right") && jsonObject.GetBoolean("right"))
            {
                AnchorLeft = 0.5f + CenterPadding;
                AnchorRight = RightPadding;
            }

            if (jsonObject.ContainsKey("left") && jsonObject.GetBoolean("left"))
            {
                AnchorLeft = LeftPadding;
                AnchorRight = 0.5f - CenterPadding;
            }

            // "top" sets only AnchorTop (0.95) and "bottom" only AnchorBottom (0.05); the opposite
            // edge keeps its explicit value or null.
            if (jsonObject.ContainsKey("top") && jsonObject.GetBoolean("top"))
            {
                AnchorTop = 1f - VerticalPadding;
            }

            if (jsonObject.ContainsKey("bottom") && jsonObject.GetBoolean("bottom"))
            {
                AnchorBottom = VerticalPadding;
            }

            if (jsonObject.ContainsKey("clear"))
            {
                ClearPrevious = jsonObject.GetBoolean("clear");
            }

            if (jsonObject.ContainsKey("endTutorial"))
            {
                EndTutorial = jsonObject.GetBoolean("endTutorial");
            }
        }

        /// <summary>
        /// A popup made in code rather than read from the tutorial JSON; Image.Text shows the text
        /// alone.
        /// </summary>
        public TutorialPopup(TutorialImage.Image image, string text, string speakerIdentifier)
        {
            // Every other property keeps its default: null anchors, number and duration, and false
            // flags.
            Text = text;
            SpeakerIdentifier = speakerIdentifier;
        }

        /// <summary>
        /// Run by the tutorial panel once the popup has been shown.
        /// </summary>
        public List<Action> OnEndActions { get; set; }

        public string SpeakerIdentifier { get; private set; }

        public int? SpeakerNumber { get; private set; }

        public string Text { get; private set; }

        public double? Duration { get; private set; }

        public bool TapToContinue { get; private set; }

        public float? AnchorLeft { get; private set; }

        public float? AnchorRight { get; private set; }

        public float? AnchorTop { get; private set; }

        public float? AnchorBottom { get; private set; }

        public bool ClearPrevious { get; private set; }

        public bool EndTutorial { get; private set; }
    }
}

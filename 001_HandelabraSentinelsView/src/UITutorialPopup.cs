/*
 * Fills one tutorial popup view from its TutorialPopup data. The text goes into the label, and the
 * speaker identifier, when present, sets the speaker sprite and tints the background. Otherwise a
 * narrator sprite name is built from the speaker number. Popup keeps the data, which the panel
 * compares against to skip duplicates.
 */
using Handelabra;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class UITutorialPopup : MonoBehaviour
    {
        public UILabel Label;
        public UISprite BackgroundSprite;
        public UISprite SpeakerSprite;

        public TutorialPopup Popup {
            get;
            private set;
        }

        public void Configure(TutorialPopup popup)
        {
            this.Popup = popup;
            Label.text = popup.Text;
            if(popup.SpeakerIdentifier != null)
            {
                Handelabra.Sentinels.Engine.Controller.TurnTakerController speaker = UIGameView.Instance.GameController.FindTurnTakerController(popup.SpeakerIdentifier);
                if (speaker != null)
                {
                    // The background is tinted only when the identifier matches a turn taker
                    // controller. The sprite name is set either way.
                    BackgroundSprite.color = HexColor.HexToRGB(speaker.CharacterCard.Definition.BackgroundColor);
                }
                SpeakerSprite.spriteName = popup.SpeakerIdentifier;
            }
            else if(popup.SpeakerNumber != null)
            {
                SpeakerSprite.spriteName = "Narrator-" + popup.SpeakerNumber.ToString() + "-tutorial";
            }
        }
    }
}

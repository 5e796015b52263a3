/*
 * Drives a feedback form and sends its contents to Trello. It restores a remembered Trello name
 * and validates the name, subject and details fields in SendPressed, then runs the ActuallySend
 * coroutine. That coroutine disables the send button, optionally captures a screenshot with chosen
 * panels faded out, and asks FeedbackSender to create the card. It then uploads the queued
 * attachments one per frame so the status label can update between them. The view-card and close
 * buttons appear only after a fully successful send, and the send button is re-enabled when the
 * coroutine finishes.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class FeedbackPanelController : MonoBehaviour
    {
        public UIInput TrelloNameInput;
        public UIInput SubjectInput;
        public UIInput DescriptionInput;
        public UIToggle BugCheckbox;
        public UIToggle FeatureCheckbox;
        public UILabel StatusLabel;
        public UIButton SendButton;
        public UILabel SendButtonLabel;
        public UILabel TitleLabel;
        public UIOpenURL ViewCardButton;
        public UIButton CloseButton;
        public bool ShouldCaptureScreenshot;
        /// <summary>
        /// Each panel's alpha is set to 0 during capture and then to 1 afterwards, so any alpha a
        /// panel had before the capture is replaced with 1.
        /// </summary>
        public UIPanel[] PanelsToHideForScreenshot;

        /// <summary>
        /// Stays null until a capture produces a file. FeedbackSender skips a null or missing path
        /// when it gathers attachments, so a failed capture just means no screenshot is sent.
        /// </summary>
        [System.NonSerialized]
        private string ScreenshotPath = null;

        /// <summary>
        /// Pre-fills the name from stored preferences, so the last name that was sent is shown
        /// again.
        /// </summary>
        private void Start()
        {
            if (PlayerPrefsX.HasKey(GameConstants.TrelloUsernameKey))
                TrelloNameInput.value = PlayerPrefsX.GetString(GameConstants.TrelloUsernameKey);

            StatusLabel.text = string.Empty;
        }

        /// <summary>
        /// Runs each time the panel is shown, so the result buttons from a previous send do not
        /// linger.
        /// </summary>
        private void OnEnable()
        {
            StatusLabel.text = string.Empty;
            ViewCardButton.gameObject.SetActive(false);
            CloseButton.gameObject.SetActive(false);
        }

        public void SendPressed()
        {
            StatusLabel.text = string.Empty;
            ViewCardButton.gameObject.SetActive(false);
            CloseButton.gameObject.SetActive(false);

            // The name is only cleaned, saved and checked when its field is active. When the field
            // is hidden, its current value is still passed to the sender unchecked.
            bool shouldSaveTrelloName = TrelloNameInput.gameObject.activeSelf;
            if (shouldSaveTrelloName)
            {
                // Removes surrounding whitespace and every "@", so " @someone " becomes "someone".
                // The result is saved even when it is empty.
                TrelloNameInput.value = TrelloNameInput.value.Trim().Replace("@", String.Empty);
                PlayerPrefsX.SetString(GameConstants.TrelloUsernameKey, TrelloNameInput.value);
            }

            // The checks run in order (name, subject, details), and only the first failure is
            // reported and focused. The [FF0000] prefix is NGUI colour markup that shows the text
            // in red.
            if (shouldSaveTrelloName && string.IsNullOrEmpty(TrelloNameInput.value.Trim()))
            {
                StatusLabel.text = "[FF0000]Trello name is required.";
                TrelloNameInput.isSelected = true;
            }
            else if (string.IsNullOrEmpty(SubjectInput.value.Trim()))
            {
                StatusLabel.text = "[FF0000]Subject is required.";
                SubjectInput.isSelected = true;
            }
            else if (string.IsNullOrEmpty(DescriptionInput.value.Trim()))
            {
                StatusLabel.text = "[FF0000]Details are required.";
                DescriptionInput.isSelected = true;
            }
            else
            {
                StatusLabel.text = "Sending...";
                SendButtonLabel.text = "Sending...";
                // Sending runs as a coroutine so the UI can redraw between the slow steps.
                StartCoroutine(ActuallySend());
            }
        }

        private IEnumerator ActuallySend()
        {
            // Let the event system settle
            yield return new WaitForEndOfFrame();
            // The button is disabled one frame after the press, which blocks repeat presses until
            // the end of the coroutine re-enables it.
            SendButton.isEnabled = false;
            yield return new WaitForEndOfFrame();

            // Take a screenshot
            if (ShouldCaptureScreenshot)
            {
                StatusLabel.text = "Taking a screenshot...";

                // One frame is enough to let the UI finish its animations... but let's be safe
                yield return new WaitForSeconds(0.5f);
                // The listed panels are made invisible so the form itself does not appear in the
                // screenshot.
                foreach (var panel in PanelsToHideForScreenshot)
                    panel.alpha = 0;
                yield return new WaitForSeconds(0.2f);
                ScreenshotPath = Application.persistentDataPath + "/screenshot.png";
                // Deleting any old file first means the existence check below can only succeed for
                // this new capture.
                if (File.Exists(ScreenshotPath))
                    File.Delete(ScreenshotPath);

                // The screenshot is captured with a relative file name, which ends up in the persistent data path on the device
                Application.CaptureScreenshot("screenshot.png");
                // The capture is written asynchronously, so the code polls once per frame for up
                // to 10 seconds of unscaled time, which a paused time scale does not stretch. If
                // no file appears, the send goes ahead without a screenshot.
                float captureDeadline = Time.unscaledTime + 10f;
                while (!File.Exists(ScreenshotPath) && Time.unscaledTime < captureDeadline)
                    yield return null;
                if (!File.Exists(ScreenshotPath))
                    ScreenshotPath = null;

                foreach (var panel in PanelsToHideForScreenshot)
                    panel.alpha = 1;
            }
            yield return null;

            StatusLabel.text = "Sending...";

            // Send the feedback via Trello
            FeedbackSender sender = null;
            // Holds exceptions caught in this coroutine. It is kept separate from
            // sender.ResultMessage, which carries errors that PostCard returns.
            string resultMessage = null;
            try
            {
                    sender = FeedbackSender.SendFeedback(
                    SubjectInput.value,
                    DescriptionInput.value,
                    TrelloNameInput.value,
                    BugCheckbox.value,
                    FeatureCheckbox.value,
                    ScreenshotPath);
            }
            catch (Exception ex)
            {
                resultMessage = "[FF0000]Exception: " + ex.Message;
            }

            // Add the attachments
            if (sender != null && sender.ResultMessage == null)
            {
                // Each AddNextAttachment call removes one entry, so the loop ends when the
                // dictionary is empty. The yield before each upload lets the progress text render.
                // On an exception the loop breaks, because a failing call may not remove its
                // entry, and the remaining files are left unsent.
                int attachmentIndex = 1;
                while (sender.Attachments.Count > 0)
                {
                    yield return null;
                    try
                    {
                        StatusLabel.text = "Adding attachment " + attachmentIndex + "...";
                        sender.AddNextAttachment();
                        attachmentIndex++;
                    }
                    catch (Exception ex)
                    {
                        resultMessage = "[FF0000]Exception: " + ex.Message;
                        break;
                    }
                }
            }

            // Present more results
            if (sender != null)
            {
                // Success needs both messages to be null. Subject and details are then cleared,
                // but the name is kept for the next report.
                if (sender.ResultMessage == null && resultMessage == null)
                {
                    StatusLabel.text = "Feedback sent successfully!";
                    SubjectInput.value = string.Empty;
                    DescriptionInput.value = string.Empty;
                    ViewCardButton.gameObject.SetActive(true);
                    ViewCardButton.URL = sender.CardURL;
                    CloseButton.gameObject.SetActive(true);
                }
                else
                    StatusLabel.text = sender.ResultMessage ?? resultMessage;
            }
            else
                StatusLabel.text = resultMessage;

            SendButton.isEnabled = true;
            SendButtonLabel.text = "Send";
        }
    }
}

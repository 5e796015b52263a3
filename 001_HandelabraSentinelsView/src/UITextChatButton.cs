/*
 * Keeps a rolling log of chat lines for the current room and shows it in a label inside a window
 * that the button opens and closes. Incoming messages arrive through the client's
 * OnTextChatMessage event, which is subscribed while the component is enabled in a room. Outgoing
 * text goes through MultiplayerManager and is logged only when sending returns a message. An
 * unread counter grows for incoming lines while the window is closed and resets when it opens.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// The chat of an online game: the button opens and closes the chat window and counts the
    /// lines that arrived while it was closed. Lines typed into the window go to the other
    /// players.
    /// </summary>
    public class UITextChatButton : MonoBehaviour
    {
        public GameObject ChatWindow;
        public UILabel ChatLogLabel;
        public UIInput ChatInput;
        public UILabel UnreadLabel;

        /// <summary>
        /// Older lines are dropped beyond this many.
        /// </summary>
        private const int MaximumLines = 50;

        [NonSerialized]
        private List<string> _lines = new List<string>();

        [NonSerialized]
        private int _unreadCount;

        void Awake()
        {
            // Pressing submit in the input field sends its text.
            EventDelegate.Add(ChatInput.onSubmit, new EventDelegate.Callback(Send));
            ChatWindow.SetActive(false);
            UpdateUnreadLabel();
        }

        void OnEnable()
        {
            if (MultiplayerManager.IsInRoom)
            {
                // The handler is added only if a room is joined at the moment of enabling;
                // enabling earlier subscribes nothing until the next enable.
                MultiplayerManager.Instance.Client.OnTextChatMessage += HandleTextChatMessage;
            }
        }

        void OnDisable()
        {
            // The handler is removed only while the manager and its client exist; disabling also
            // closes the window, so lines that arrive later count as unread.
            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnTextChatMessage -= HandleTextChatMessage;
            }
            ChatWindow.SetActive(false);
        }

        void OnClick()
        {
            ChatWindow.SetActive(!ChatWindow.activeSelf);
            if (ChatWindow.activeSelf)
            {
                // Opening the window marks everything as read.
                _unreadCount = 0;
                UpdateUnreadLabel();
            }
        }

        public void Send()
        {
            // Whitespace-only input is ignored and stays in the field; otherwise the field is
            // cleared before sending.
            string text = ChatInput.value.Trim();
            if (text.Length > 0)
            {
                ChatInput.value = string.Empty;
                TextChatMessage message = MultiplayerManager.SendTextChatMessage(text);
                if (message != null)
                {
                    // The player's own lines never add to the unread count.
                    AddLine(message);
                    PlaySound(GameConstants.TextChatOutgoingSoundID);
                }
            }
        }

        private void HandleTextChatMessage(TextChatMessage message)
        {
            AddLine(message);
            if (!ChatWindow.activeSelf)
            {
                _unreadCount++;
                UpdateUnreadLabel();
            }
            PlaySound(GameConstants.TextChatIncomingSoundID);
        }

        private void AddLine(TextChatMessage message)
        {
            string line;
            if (message is TextChatNotification)
            {
                // Notifications carry no sender name and are wrapped in NGUI's italic markup.
                line = "[i]" + message.Text + "[/i]";
            }
            else
            {
                Player player = MultiplayerManager.GetPlayerById(message.PlayerID, true);
                // A sender that cannot be found is shown as "?".
                string name = player != null ? MultiplayerManager.GetPlayerDisplayName(player.NickName) : "?";
                line = name + ": " + message.Text;
            }
            _lines.Add(line);
            // Adding the 51st line drops the oldest, so the log stays at 50 lines.
            if (_lines.Count > MaximumLines)
            {
                _lines.RemoveAt(0);
            }
            ChatLogLabel.text = string.Join("\n", _lines.ToArray());
        }

        private void UpdateUnreadLabel()
        {
            UnreadLabel.gameObject.SetActive(_unreadCount > 0);
            UnreadLabel.text = _unreadCount.ToString();
        }

        private void PlaySound(string soundID)
        {
            if (PlayerPrefsX.GetBool(GameConstants.TextChatSoundEffectsKey, GameConstants.TextChatSoundEffectsDefaultValue))
            {
                EffectsHelper.PlayEffect(soundID);
            }
        }
    }
}

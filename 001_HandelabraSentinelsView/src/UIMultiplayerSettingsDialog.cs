/*
 * Fills the dialog's toggles and two popup lists from saved player preferences when it is enabled,
 * falling back to the game's defaults, and reads them back on request. GetMultiplayerSettings
 * saves the current choices as the new preferences before it builds the room property table, so
 * the next opening starts from them. The voting style is stored and sent as the integer of its
 * enum value but shown by its name.
 */
using System;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// The settings for a new custom online game. It opens with the player's last choices, and
    /// the room properties it hands out are remembered as the next defaults.
    /// </summary>
    public class UIMultiplayerSettingsDialog : MonoBehaviour
    {
        public UIButton CreateGameButton;

        public UIToggle AutoDrawToggle;
        public UIToggle AutoGainHPOrderToggle;
        public UIToggle AutoDiscardHandToggle;
        public UIToggle OpenHandsToggle;

        public UIScrollablePopupList VotingStylePopupList;
        public UIScrollablePopupList PublicPlayersPopupList;

        /// <summary>
        /// Public places run from 0 (only players who know the game's name can join) to the room's
        /// other players.
        /// </summary>
        private const int MaximumPublicPlayers = 4;

        void OnEnable()
        {
            // Each toggle has its own key, and a missing key gives the matching default from
            // GameConstants.
            AutoDrawToggle.value = PlayerPrefsX.GetBool(GameConstants.AutoDrawKey, GameConstants.AutoDrawDefaultValue);
            AutoGainHPOrderToggle.value = PlayerPrefsX.GetBool(GameConstants.AutoGainHPOrderKey, GameConstants.AutoGainHPOrderDefaultValue);
            AutoDiscardHandToggle.value = PlayerPrefsX.GetBool(GameConstants.AutoDiscardHandKey, GameConstants.AutoDiscardHandDefaultValue);
            OpenHandsToggle.value = PlayerPrefsX.GetBool(GameConstants.OpenHandsKey, GameConstants.OpenHandsDefaultValue);

            // The items are the enum's names, so the value set below and the parse in
            // GetMultiplayerSettings both work on names.
            VotingStylePopupList.items = Enum.GetNames(typeof(GameConstants.VotingStyle)).ToList();
            // The preference holds the enum's integer, as written in GetMultiplayerSettings;
            // casting it and calling ToString turns it back into one of the item names.
            GameConstants.VotingStyle votingStyle = (GameConstants.VotingStyle)PlayerPrefsX.GetInt(GameConstants.VotingStyleKey, (int)GameConstants.VotingStyleDefaultValue);
            VotingStylePopupList.value = votingStyle.ToString();

            // Range(0, MaximumPublicPlayers + 1) yields 0 through 4, so the list offers five
            // entries, "0" to "4".
            PublicPlayersPopupList.items = Enumerable.Range(0, MaximumPublicPlayers + 1).Select(n => n.ToString()).ToList();
            PublicPlayersPopupList.value = PlayerPrefsX.GetInt(GameConstants.NumberOfPublicPlayersKey, GameConstants.NumberOfPublicPlayersDefaultValue).ToString();
        }

        public Hashtable GetMultiplayerSettings()
        {
            // Both values are parsed before any preference is written, so if either popup holds
            // text that does not parse, the exception leaves the saved preferences unchanged.
            int votingStyle = (int)Enum.Parse(typeof(GameConstants.VotingStyle), VotingStylePopupList.value);
            int publicPlayers = int.Parse(PublicPlayersPopupList.value);

            PlayerPrefsX.SetBool(GameConstants.AutoDrawKey, AutoDrawToggle.value);
            PlayerPrefsX.SetBool(GameConstants.AutoGainHPOrderKey, AutoGainHPOrderToggle.value);
            PlayerPrefsX.SetBool(GameConstants.AutoDiscardHandKey, AutoDiscardHandToggle.value);
            PlayerPrefsX.SetBool(GameConstants.OpenHandsKey, OpenHandsToggle.value);
            PlayerPrefsX.SetInt(GameConstants.VotingStyleKey, votingStyle);
            PlayerPrefsX.SetInt(GameConstants.NumberOfPublicPlayersKey, publicPlayers);
            PlayerPrefsX.Save();

            // The room table carries the same six values under the client's room keys, with voting
            // style and public places as ints.
            Hashtable settings = new Hashtable();
            settings[SentinelsClient.RoomAutoDrawKey] = AutoDrawToggle.value;
            settings[SentinelsClient.RoomAutoGainHPOrderKey] = AutoGainHPOrderToggle.value;
            settings[SentinelsClient.RoomAutoDiscardHandKey] = AutoDiscardHandToggle.value;
            settings[SentinelsClient.RoomOpenHandsKey] = OpenHandsToggle.value;
            settings[SentinelsClient.RoomVotingStyleKey] = votingStyle;
            settings[SentinelsClient.RoomNumberOfPublicPlayersKey] = publicPlayers;
            return settings;
        }
    }
}

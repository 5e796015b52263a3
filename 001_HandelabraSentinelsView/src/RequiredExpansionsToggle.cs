/*
 * Drives one expansion's on/off button in the required-expansions setup, where on means the
 * expansion is required to join the game. A click flips the state only when the local player is
 * outside a room, or is the room master and not yet ready. Turning the button on also requires
 * every player in the room to own the expansion. ToggleOn and ToggleOff change the sprite and the
 * required flag together, and onToggle listeners are notified only after a click actually changes
 * the state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.View
{
    public class RequiredExpansionsToggle : MonoBehaviour
    {
        public string expansionIdentifier;
        public UISprite sprite;
        public UILabel specialMessage;
        public string offSuffix = "Off";
        public List<EventDelegate> onToggle = new List<EventDelegate>();

        /// <summary>
        /// Starts as required; the sprite is not updated until ToggleOn, ToggleOff or SetToggled
        /// runs.
        /// </summary>
        [NonSerialized] private bool _toggled = true;
        private bool _ignoreInitial = true;

        public bool IsRequired
        {
            get
            {
                return _toggled;
            }
        }


        // Called when a player clicks on this toggle button
        public void ToggleClicked()
        {
            // The first call after the component is created only clears this flag and changes
            // nothing else.
            if(_ignoreInitial)
            {
                _ignoreInitial = false;
                return;
            }
            // if the game is already in progress just bail out
            if(MultiplayerManager.IsFixedScenario)
            {
                return;
            }
            // if this player is the room master and they aren't ready, or if they are not in a room at all (they are setting up their local state), 
            // then we can adjust the expansions
            if (MultiplayerManager.IsRoomMaster && !MultiplayerManager.IsLocalPlayerReady || !MultiplayerManager.IsInRoom)
            {
                // Because && binds tighter than ||, the condition above reads as (room master and
                // not ready) or not in a room.
                bool updateToRoomMaster = false;
                if (_toggled)
                {
                    ToggleOff();
                    updateToRoomMaster = true;
                }
                else
                {
                    // Turning on fails when some player lacks the expansion; the message then
                    // names it, using its title from the product data when available and its
                    // identifier otherwise.
                    if(CanBeToggledOn())
                    {
                        ToggleOn();
                        updateToRoomMaster = true;
                        // specialMessage is optional here, as in the branch
                        // below.
                        if (specialMessage != null) specialMessage.text = "the highlighted expansion packs are required to join this game.";
                    }
                    else if(specialMessage != null)
                    {
                        string expansionTitle = expansionIdentifier;
                        if (DLCHelper.ProductDataModel != null)
                        {
                            Expansion expansion = DLCHelper.ProductDataModel.AllExpansions.Where(e => e.Identifier == expansionIdentifier).FirstOrDefault();
                            if (expansion != null)
                            {
                                expansionTitle = expansion.Title;
                            }
                        }
                        specialMessage.text = "not all players in the game own " + expansionTitle + ".";
                    }
                
                }

                // Listeners run only when the state actually changed.
                if(updateToRoomMaster && EventDelegate.IsValid(onToggle))
                {
                    EventDelegate.Execute(onToggle);
                }
            }
        }

        public bool CanBeToggledOn()
        {
            if(MultiplayerManager.IsInRoom)
            {
                foreach (ExitGames.Client.Photon.LoadBalancing.Player player in MultiplayerManager.PlayersInCurrentRoom.Values)
                {
                    // Reads each player's "e" property as a comma-separated list; a single player
                    // missing the identifier blocks the toggle, and outside a room there is no
                    // check at all.
                    IEnumerable<string> allPlayerExpansions = MultiplayerManager.GetPlayerCommaSeparatedProperty("e", player);
                    if(!allPlayerExpansions.Contains(expansionIdentifier))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the state directly, without the click guards and without invoking onToggle, so
        /// syncing from room properties does not write back.
        /// </summary>
        public void SetToggled(bool toggled)
        {
            if (toggled)
            {
                ToggleOn();
            }
            else
            {
                ToggleOff();
            }
        }


        private void ToggleOn()
        {
            if(sprite != null)
            {
                sprite.spriteName = expansionIdentifier;
            }
            _toggled = true;
            Analytics.LogRequiredExpansionToggled(expansionIdentifier, _toggled);
        }

        private void ToggleOff()
        {
            if(sprite != null)
            {
                // The off sprite appends offSuffix to the identifier; for example, identifier X
                // gives XOff with the default suffix. Each change in either direction is also
                // logged to analytics.
                sprite.spriteName = expansionIdentifier + offSuffix;
            }
            _toggled = false;
            Analytics.LogRequiredExpansionToggled(expansionIdentifier, _toggled);
        }
    }

}

/*
 * Builds the required-expansions picker and keeps it in step with the room. Start creates one
 * toggle under the grid for each purchased and downloaded expansion, then UpdateToggles sets them
 * from the room property "C0". When the room master clicks a toggle, its onToggle callback writes
 * the required identifiers back to "C0" as a comma-separated string, which UpdateToggles reads
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


namespace Handelabra.Sentinels.View
{
    public class RequiredExpansionsUpdater : MonoBehaviour
    {
        public Transform requiredExpansionsPrefab;
        public UILabel settingsLabel;
        public List<RequiredExpansionsToggle> requiredExpansionToggles;
        public UILabel specialMessage;
        public UIGrid Grid;

        private void Start()
        {
            // Replaces any list assigned in the inspector with the toggles created below.
            requiredExpansionToggles = new List<RequiredExpansionsToggle>();
            if (requiredExpansionsPrefab != null)
            {
                IEnumerable<string> allExpansionIdentifiers = DLCHelper.AllPurchasedAndDownloadedExpansionIdentifiers;
                if (allExpansionIdentifiers.Count() > 0)
                {
                    foreach (string identifier in allExpansionIdentifiers)
                    {
                        // Each clone is named after its identifier, wired so its clicks reach
                        // OnRequiredExpansionsToggled, and given the shared message label.
                        GameObject newButtonHolder = NGUITools.AddChild(Grid.gameObject, requiredExpansionsPrefab.gameObject);
                        newButtonHolder.name = identifier;
                        RequiredExpansionsToggle toggle = newButtonHolder.GetComponent<RequiredExpansionsToggle>();
                        toggle.expansionIdentifier = identifier;
                        EventDelegate.Add(toggle.onToggle, OnRequiredExpansionsToggled);
                        requiredExpansionToggles.Add(toggle);
                        Grid.AddChild(toggle.transform);
                        Grid.repositionNow = true;
                        UISprite sprite = newButtonHolder.GetComponent<UISprite>();
                        sprite.spriteName = identifier;
                        toggle.specialMessage = specialMessage;
                    }
                    // now lets look at the room master's properties to see which expansions need to be toggled
                    UpdateToggles();
                }
                else
                {
                    // With no installed expansions, no toggles are created and the message says
                    // so; with no prefab, nothing happens at all.
                    if (specialMessage != null) specialMessage.text = "there are no expansion packs installed.";
                }
            }
        }

        // Lets collect all currently required expansions' identifiers in a comma separated list
        public string GetRequiredExpansionsString()
        {
            // Builds the same list that OnRequiredExpansionsToggled stores in the room.
            string expansionsString = requiredExpansionToggles.Where( t => t.IsRequired).Select( t => t.expansionIdentifier).ToRecursiveString(",");
            return expansionsString;
        }

        // Lets update all the toggles to their proper values
        public void UpdateToggles()
        {
            if (MultiplayerManager.IsInRoom)
            {
                string roomExpansions = MultiplayerManager.GetRoomProperty<string>("C0", null);
                foreach (RequiredExpansionsToggle toggle in requiredExpansionToggles)
                {
                    if (toggle != null && toggle.expansionIdentifier != null && roomExpansions != null)
                    {
                        // A toggle is marked required when its identifier text occurs anywhere in
                        // the room's string. SetToggled does not fire onToggle, so this does not
                        // write back to the room. Outside a room, or without the property, toggles
                        // keep their state.
                        toggle.SetToggled(roomExpansions.Contains(toggle.expansionIdentifier));
                    }
                }
            }
        }

        private void OnRequiredExpansionsToggled()
        {
            // if this player is the room master then collect the toggle values and update the state on the network
            if (MultiplayerManager.IsRoomMaster)
            {
                // Players who are not the room master change nothing here, and ToggleClicked
                // already lets them change a toggle only when they are outside a room.
                string commaSeparatedExpansions = requiredExpansionToggles.Where( r => r.IsRequired).Select( r => r.expansionIdentifier).ToRecursiveString(",");
                MultiplayerManager.SetRoomProperty("C0", commaSeparatedExpansions);
            }
        }
    }
}

/*
 * Clicking logs the chosen section ID and has the linked help panel show that section's first
 * page.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class HelpNavigationButton : MonoBehaviour
    {
        public HelpPanel HelpPanel;
        public string SectionID;

        private void OnClick()
        {
            Analytics.LogHelpPanelNavigateToSection(SectionID);
            HelpPanel.ShowSection(SectionID);
        }
    }
}

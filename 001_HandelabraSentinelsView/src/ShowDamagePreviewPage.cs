/*
 * On click, moves DecisionWindow's damage preview one page forward when NextPage is set. Otherwise
 * it moves one page back when PreviousPage is set and the current page is above zero; NextPage
 * wins if both are set.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class ShowDamagePreviewPage : MonoBehaviour
    {
        public UIDecisionWindow DecisionWindow;
        public bool NextPage;
        public bool PreviousPage;

        void OnClick()
        {
            if( NextPage )
            {
                DecisionWindow.GoToDamagePreviewPage( DecisionWindow.CurrentDamagePreviewPage + 1 );
            }
            else if( PreviousPage && DecisionWindow.CurrentDamagePreviewPage > 0 )
            {
                DecisionWindow.GoToDamagePreviewPage( DecisionWindow.CurrentDamagePreviewPage - 1 );
            }
        }
    }
}

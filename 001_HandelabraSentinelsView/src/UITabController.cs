/*
 * Switches a tab view by index, with TabButtons and TabViews as parallel arrays. Selecting an
 * index disables that tab's button, enables the others, activates only the matching view and
 * stores the index. Start selects InitialTabIndex. SelectNextTab wraps around and skips buttons
 * inactive in the hierarchy, while SelectPreviousTab wraps without skipping.
 */
using System.Linq;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// a view controller for switching between tabs in a tab view
    /// </summary>
    public class UITabController : MonoBehaviour
    {
        public int SelectedTabIndex
        {
            get;
            private set;
        }

        void Start()
        {
            this.SelectTabAtIndex( this.InitialTabIndex );
        }

        public void SelectTabAtIndex( int index )
        {
            for( int i = 0; i < this.TabButtons.Length; i++ )
            {
                // The selected tab's button is disabled so it cannot be pressed again; an
                // out-of-range index leaves every button enabled and every view inactive.
                this.TabButtons[ i ].isEnabled = ( i != index );
            }

            for( int i = 0; i < this.TabViews.Length; i++ )
            {
                bool active = ( i == index );
                GameObject tab_view = this.TabViews[ i ];
                tab_view.SetActive( active );
            }

            this.SelectedTabIndex = index;
        }

        public void SelectTab( UIButton sender )
        {
            if( ( sender.gameObject.activeSelf == true ) )
            {
                int? index = this.TabButtons.IndexOf( sender );
                // No value means the sender is not one of TabButtons, so the selection stays as it
                // is.
                if( index.HasValue )
                {
                    this.SelectTabAtIndex( index.Value );
                }
            }
        }

        public void SelectNextTab( int offset = 0 )
        {

            // With 4 buttons, selected index 3 and offset 0, (3+0+1)%4 gives 0, wrapping to the
            // first tab.
            int newIndex = ( this.SelectedTabIndex + offset + 1 ) % this.TabButtons.Count();

            if( this.TabButtons[ newIndex ].gameObject.activeInHierarchy )
            {
                this.SelectTabAtIndex( newIndex );
            }
            else if( this.TabButtons.Any( b => b.gameObject.activeInHierarchy ) )
            {
                // With selected index 1 and button 2 inactive, offset 1 gives (1+1+1)%4 = 3; the
                // Any check stops the recursion when no button is active.
                this.SelectNextTab( offset + 1 );
            }
        }

        public void SelectPreviousTab()
        {
            // Wraps to the last tab even if its button is inactive.
            if( this.SelectedTabIndex == 0 )
            {
                this.SelectTabAtIndex( this.TabButtons.Count() - 1 );
            }
            else
            {
                this.SelectTabAtIndex( this.SelectedTabIndex - 1 );
            }
        }

        public UIButton[] TabButtons;
        public GameObject[] TabViews;
        public int InitialTabIndex;
        public bool selectFirstChild = false;
    }
}

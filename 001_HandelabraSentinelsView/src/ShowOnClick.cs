/*
 * On click, activates the game object of objectToShow if one is assigned; this component never
 * hides it again.
 */
using UnityEngine;
using Handelabra;

namespace Handelabra.Sentinels.View
{
    public class ShowOnClick : MonoBehaviour
    {
        public Transform objectToShow;

        void OnClick()
        {
            if( objectToShow != null )
            {
                objectToShow.gameObject.SetActive( true );
            }
        }
    }
}

/*
 * On click, activates objectToShow once per Identifier. A PlayerPrefsX flag named Identifier plus
 * "HasBeenShown" is set after showing, and an empty or null Identifier does nothing.
 */
using System;
using UnityEngine;
using Handelabra;

namespace Handelabra.Sentinels.View
{
    public class ShowOnClickFirstTimeOnly : MonoBehaviour
    {
        public Transform objectToShow;
        public string Identifier;

        void OnClick()
        {
            if( Identifier != String.Empty && Identifier != null && !PlayerPrefsX.GetBool( Identifier + "HasBeenShown" ) )
            {
                objectToShow.gameObject.SetActive( true );
                PlayerPrefsX.SetBool( Identifier + "HasBeenShown", true );
            }
        }
    }
}

using UnityEngine;

namespace Handelabra.Sentinels.View
{
    //Note: this class is intentionally left empty. It exists only to allow the keyboard context to change when this window opens/closes
    public class HelpKeyboardController : KeyboardController
    {
        /// <summary>
        /// Empty Start and Update replace any behaviour of the base class for this context.
        /// </summary>
        void Start()
        {

        }

        void Update()
        {
            //Intentionally left empty
        }
    }
}

using UnityEngine;

namespace Handelabra.Sentinels.View
{
    //Note: this class is intentionally left empty. It exists only to allow the keyboard context to change when this window opens/closes
    public class DeckBrowserDetailKeyboardController : KeyboardController
    {
    }
}

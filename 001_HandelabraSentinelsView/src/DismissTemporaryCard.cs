using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Sits on the panel that shows cards briefly while they are drawn or played. Clicking the
    /// panel, or fast forwarding, ends the wait of every card shown there.
    /// </summary>
    public class DismissTemporaryCard : MonoBehaviour
    {
        void OnClick()
        {
            DismissTheCard();
        }

        public void DismissTheCard()
        {
            foreach (ShowForDuration showForDuration in GetComponentsInChildren<ShowForDuration>())
            {
                showForDuration.OnClick();
            }
        }
    }
}

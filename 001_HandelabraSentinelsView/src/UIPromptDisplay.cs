/*
 * Shows a prompt label in black and can keep it up for a set time. ShowTextForDuration sets a
 * countdown and then waits frame by frame until it runs out. Update lowers that countdown only
 * while UIGameView reports no foreground element over this display, so covered time does not
 * count. When the countdown ends, the coroutine hides the object.
 */
using System.Collections;

using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class UIPromptDisplay : MonoBehaviour
    {
        public UILabel label;

        [System.NonSerialized]
        private float waitingTime;

        private void Update()
        {
            // Example: a 3-second prompt that is covered for 2 seconds stays up for about 5
            // seconds.
            if (this.waitingTime > 0.0f && !UIGameView.Instance.IsForegroundElementPresent(this))
            {
                this.waitingTime -= Time.deltaTime;
            }
        }

        public void ShowText(string text)
        {
            var dealDamageAction =
                UIGameActionFactory.Instance.GetComponent<UIDealDamageAction>()
                .DealDamagePanel;
            // A deal-damage panel with a pending hide request is hidden before the prompt is
            // shown.
            if (dealDamageAction.HideRequested)
            {
                dealDamageAction.Hide(true);
            }

            NGUITools.SetActive(this.gameObject, true);

            // NGUI colour tags make the text black, and [-] ends the colour.
            this.label.text = "[000000]" + text + "[-]";
        }

        public IEnumerator ShowTextForDuration(string text, float seconds)
        {
            this.waitingTime = seconds;
            this.ShowText(text);
            while (this.waitingTime > 0.0)
            {
                yield return null;
            }

            this.Hide();
            yield break;
        }

        public void Hide()
        {
            // Zeroing the countdown stops Update from counting and ends any ShowTextForDuration
            // wait.
            this.waitingTime = 0.0f;
            NGUITools.SetActive(this.gameObject, false);
        }

        public void EnableColliders(bool enabled)
        {
            var components =
                this.GetComponentsInChildren<BoxCollider>();
            foreach (var component in components)
            {
                component.enabled = enabled;
            }
        }
    }
}

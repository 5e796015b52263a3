/*
 * Shows the details for one variant card, with an optional cheat-unlock button. ShowForVariant
 * must run first, because it stores the variant identifier that the learn-more and unlock actions
 * use. It also decides whether the cheat controls appear.
 */
using UnityEngine;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public class VariantInfoPanel : MonoBehaviour
    {
        public UILabel CheatResultLabel;
        public UIWebViewPanel WebPanel;
        public UILabel DescriptionLabel;

        public UILabel CheatLabel;
        public UIButton CheatButton;

        /// <summary>
        /// Invoked only after a successful cheat unlock, so the owner can refresh variant choices
        /// that were locked before.
        /// </summary>
        public EventDelegate OnVariantUnlocked;

        [System.NonSerialized]
        private string _promoIdentifier;

        public void ShowLearnMore()
        {
            Analytics.LogSetupGameVariantLearnMore(_promoIdentifier);
            WebPanel.OpenURL("http://game-info.example/variants");
        }

        public void ShowForVariant(Card card)
        {
            gameObject.SetActive(true);

            _promoIdentifier = card.Definition.PromoIdentifier;
            CheatResultLabel.text = "Unlocked " + card.Definition.PromoTitle + "!";
            // The result text is prepared here but stays hidden until an unlock succeeds.
            CheatResultLabel.gameObject.SetActive(false);

            // The button and its label are shown or hidden together, depending on whether this
            // variant allows a cheat unlock.
            var provideCheat = PromoHelper.CanUnlockVariantWithCheat(_promoIdentifier);
            CheatButton.gameObject.SetActive(provideCheat);
            CheatLabel.gameObject.SetActive(provideCheat);
        }

        public void UnlockWithCheat()
        {
            Analytics.LogSetupGameVariantCheatUnlocked(_promoIdentifier);
            var success = PromoHelper.UnlockVariantWithCheat(_promoIdentifier);
            if (success) {
                // On success the button is hidden but CheatLabel stays visible. On failure an
                // error is logged, and the panel and callback are left unchanged.
                CheatResultLabel.gameObject.SetActive(true);
                CheatButton.gameObject.SetActive(false);
                if(OnVariantUnlocked != null)
                {
                    OnVariantUnlocked.Execute();
                }
            }else {
                Debug.LogError("Unlock with cheat failed!");
            }

        }
    }
}

/*
 * After the action, if the promo card can be unlocked now, logs the unlock to analytics, shows the
 * unlock panel if one is set, and stores a true flag in player prefs under the action's key.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Controller;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class UIUnlockPromoCardAction : UIGameAction
    {
        /// <summary>
        /// Optional; when null, only the panel display is skipped and the unlock is still logged
        /// and stored.
        /// </summary>
        public GameObject PromoUnlockPanel;

        public override IEnumerator DidPerformAction()
        {
            UnlockPromoCardAction action = gameAction as UnlockPromoCardAction;

            if (PromoHelper.CanUnlockPromoCardNow(action.PromoCardToUnlock.Card))
            {
				Analytics.LogVariantUnlocked(action.PromoCardToUnlock.PromoIdentifier);

                if (PromoUnlockPanel != null)
                {
                    UIPromoUnlockPanel panel = PromoUnlockPanel.GetComponent<UIPromoUnlockPanel>();
                    panel.Show(action);
                }

                UIGameView.Instance.SetBooleanInPlayerPrefs(action.PromoCardUnlockedPropertyKey, true);
            }
            yield return null;
        }
    }
}

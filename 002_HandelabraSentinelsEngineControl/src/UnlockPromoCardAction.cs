/*
 * Game action that records a promo unlock. On success it logs the unlocked card's title and sets
 * PromoCardUnlockedPropertyKey to the promo identifier followed by
 * GameController.HasPromoCardBeenUnlockedString. The key stays null until the action succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    public class UnlockPromoCardAction : GameAction
    {
        public PromoCardUnlockController PromoCardToUnlock;
        // Property for GameView.
        public string PromoCardUnlockedPropertyKey;

        public UnlockPromoCardAction(GameController gameController, PromoCardUnlockController promoCardToUnlock)
            :base(gameController)
        {
            this.PromoCardToUnlock = promoCardToUnlock;
        }

        protected override IEnumerator DoActionOnSuccess()
        {
            // Log and announce.
            Log.Debug(LogName.PromoCards, "You just unlocked the promo card: " + PromoCardToUnlock.Card.Title + "!");

            // Set the key under which the unlock is recorded.
            PromoCardUnlockedPropertyKey = PromoCardToUnlock.PromoIdentifier + GameController.HasPromoCardBeenUnlockedString;
            yield return null;
        }
    }
}

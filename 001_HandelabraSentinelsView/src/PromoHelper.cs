using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Which promo variants the player may choose. The promos the engine lists as available are
    /// offered; each one is locked until a game unlocks it (the game view stores the engine's
    /// unlock under the promo identifier plus GameController.HasPromoCardBeenUnlockedString) or,
    /// for some variants after a set date, until its code is entered.
    /// </summary>
    public static class PromoHelper
    {
        private static string[] _excludedVariants;

        /// <summary>
        /// Available promos that no unlock controller can unlock. They are left out of unlocking
        /// and always count as unlocked.
        /// </summary>
        public static IEnumerable<string> ExcludedVariants
        {
            get
            {
                if (_excludedVariants == null)
                {
                    var engine = typeof(PromoCardUnlockController).Assembly;
                    _excludedVariants = DeckDefinition.AvailablePromos.Where(id => engine.GetType(string.Format("Handelabra.Sentinels.Engine.Controller.PromoCardUnlockControllers.{0}PromoCardUnlockController", id)) == null).ToArray();
                }
                return _excludedVariants;
            }
        }

        /// <summary>
        /// countCheatCode says whether an unlock by code counts; otherwise only an unlock earned in
        /// a game (or an excluded variant) does.
        /// </summary>
        public static bool IsPromoUnlocked(string promoIdentifier, bool countCheatCode)
        {
            return ExcludedVariants.Contains(promoIdentifier)
                || PlayerPrefsX.GetBool(promoIdentifier + GameController.HasPromoCardBeenUnlockedString)
                || (countCheatCode && PlayerPrefsX.GetBool(promoIdentifier + GameConstants.VariantCheatCodeEnteredKeySuffix));
        }

        /// <summary>
        /// The deck's promo variants that can be offered, locked or not.
        /// </summary>
        public static IEnumerable<CardDefinition> AvailableVariantsForDeck(DeckDefinition deckDefinition)
        {
            return deckDefinition.PromoCardDefinitions.Where(d => DeckDefinition.AvailablePromos.Contains(d.PromoIdentifier));
        }

        public static IEnumerable<CardDefinition> UnlockedPromosForDeck(DeckDefinition deckDefinition)
        {
            return AvailableVariantsForDeck(deckDefinition).Where(d => IsPromoUnlocked(d.PromoIdentifier, true)).ToList();
        }

        /// <summary>
        /// A game unlocks a promo only if it has not been earned yet; one entered by code can still
        /// be earned.
        /// </summary>
        public static bool CanUnlockPromoCardNow(Card card)
        {
            return !IsPromoUnlocked(card.Definition.PromoIdentifier, false);
        }

        public static bool CanUnlockVariantWithCheat(string promoIdentifier)
        {
            DateTime availableDate;
            return GameConstants.VariantCheatAvailableDates.TryGetValue(promoIdentifier, out availableDate)
                && DateTime.Now >= availableDate
                && !IsPromoUnlocked(promoIdentifier, true);
        }

        public static bool UnlockVariantWithCheat(string promoIdentifier)
        {
            if (!CanUnlockVariantWithCheat(promoIdentifier))
            {
                return false;
            }
            PlayerPrefsX.SetBool(promoIdentifier + GameConstants.VariantCheatCodeEnteredKeySuffix, true);
            PlayerPrefsX.Save();
            return true;
        }
    }
}

/*
 * Turns user actions in the game, setup, deck browser, help, store, multiplayer and periodical
 * screens into analytics reports made of a category, an action, an optional label and a numeric
 * value. Every public Log method builds those parts and hands them to the private Event helper,
 * except LogScreen and LogError, which report directly. The only shared state is the analytics
 * object kept by Initialize. While it is null, each report is written to the Unity log instead, so
 * calls made before Initialize are never sent.
 */
using System.Linq;
using UnityEngine;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Usage events, screens and errors. They go to Google Analytics once Initialize has been given
    /// its object; before that they are written to the log.
    /// </summary>
    public static class Analytics
    {
        /// <summary>
        /// Null until Initialize runs. Each report method checks it at call time, so setting it
        /// later redirects only the reports made after that.
        /// </summary>
        private static GoogleAnalyticsV4 _googleAnalytics;

        /// <summary>
        /// Can be called again to replace the object, and passing null sends every later report
        /// back to the Unity log.
        /// </summary>
        public static void Initialize(GoogleAnalyticsV4 googleAnalytics)
        {
            _googleAnalytics = googleAnalytics;
        }

        /// <summary>
        /// Common sink for every event method; label defaults to null and value to 0 when a caller
        /// has nothing more to add.
        /// </summary>
        private static void Event(string category, string action, string label = null, long value = 0)
        {
            if (_googleAnalytics != null)
            {
                _googleAnalytics.LogEvent(category, action, label, value);
            }
            else
            {
                // String concatenation prints a null label as empty, so Event("Store", "Restore
                // Purchases") logs "Analytics event: Store / Restore Purchases /  / 0".
                Debug.Log("Analytics event: " + category + " / " + action + " / " + label + " / " + value);
            }
        }

        /// <summary>
        /// Screens are reported as screen views rather than events, so this skips Event and repeats
        /// its null check and log fallback.
        /// </summary>
        public static void LogScreen(string screenName)
        {
            if (_googleAnalytics != null)
            {
                _googleAnalytics.LogScreen(screenName);
            }
            else
            {
                Debug.Log("Analytics screen: " + screenName);
            }
        }

        /// <summary>
        /// Errors are reported as exceptions through the same fallback as Event.
        /// </summary>
        public static void LogError(string description)
        {
            if (_googleAnalytics != null)
            {
                _googleAnalytics.LogException(description, false);
            }
            else
            {
                Debug.Log("Analytics error: " + description);
            }
        }

        /// <summary>
        /// The message becomes the action under category "Log", with no label and value 0.
        /// </summary>
        public static void Log(string message)
        {
            Event("Log", message);
        }

        /// <summary>
        /// With prependSceneName, the loaded scene's name and a space go before the event name, so
        /// the same event from different scenes shows up as different actions.
        /// </summary>
        public static void LogEvent(string eventName, bool prependSceneName = false)
        {
            Event("Event", prependSceneName ? Application.loadedLevelName + " " + eventName : eventName);
        }

        #region Game

        /// <summary>
        /// The label lists every turn taker in TurnTakers order, joined by commas, using the promo
        /// identifier instead of the plain identifier whenever one is set.
        /// </summary>
        public static void LogStartGame(Game game, bool isTutorial, bool isContinue)
        {
            string label = string.Join(",", game.TurnTakers.Select(tt => tt.PromoIdentifier ?? tt.Identifier).ToArray());
            // The action is built from up to three parts: a new tutorial game gives "Start
            // Tutorial", a resumed advanced game gives "Continue Advanced", and a plain new game
            // gives just "Start".
            Event("Game", (isContinue ? "Continue" : "Start") + (isTutorial ? " Tutorial" : "") + (game.IsAdvanced ? " Advanced" : ""), label);
        }

        public static void LogGameOver(GameOverAction action)
        {
            // The ending result's name is the label, and the game's current round is the numeric
            // value.
            Event("Game", "Game Over", action.EndingResult.ToString(), action.GameController.Game.Round);
        }

        public static void LogSelectUndo(UndoManager.UndoFile undoFile)
        {
            Event("Game", "Select Undo", undoFile.Key);
        }

        public static void LogDecisionAnswered(UIDecisionAnswer answer, DecisionAnswerInteraction interaction)
        {
            // The action is the enum name of how the player answered, such as "DragDropped". The
            // label is the runtime class name of the decision, so subclasses are told apart.
            Event("Decision", interaction.ToString(), answer.DecisionPresentation.Decision.GetType().Name);
        }

        /// <summary>
        /// The three full-card views are separated by action, and each is labelled with the card's
        /// Identifier.
        /// </summary>
        public static void LogShowFullCard(Card card)
        {
            Event("Game", "Show Full Card", card.Identifier);
        }

        public static void LogShowDamagePreviewFullCard(Card card)
        {
            Event("Game", "Show Damage Preview Full Card", card.Identifier);
        }

        public static void LogShowEffectListFullCard(Card card)
        {
            Event("Game", "Show Effect List Full Card", card.Identifier);
        }

        public static void LogShowCardsWindow(Location location)
        {
            // The label is the location's friendly name, not an identifier.
            Event("Game", "Show Cards Window", location.GetFriendlyName());
        }

        public static void LogShowHeroDetailPopup(HeroTurnTaker heroTurnTaker)
        {
            Event("Game", "Show Hero Detail Popup", heroTurnTaker.Identifier);
        }

        public static void LogVariantUnlocked(string promoIdentifier)
        {
            Event("Game", "Variant Unlocked", promoIdentifier);
        }

        #endregion

        #region Setup and options

        public static void LogSetupGameVariantsTapped(string deckIdentifier)
        {
            // This shares its action name with LogDeckBrowserVariantsTapped, so only the category
            // tells the two screens apart.
            Event("SetupGame", "Variants Tapped", deckIdentifier);
        }

        public static void LogSetupGameVariantLearnMore(string promoIdentifier)
        {
            Event("SetupGame", "Variant Learn More", promoIdentifier);
        }

        public static void LogSetupGameVariantCheatUnlocked(string promoIdentifier)
        {
            Event("SetupGame", "Variant Cheat Unlocked", promoIdentifier);
        }

        public static void LogRequiredExpansionToggled(string expansionIdentifier, bool toggled)
        {
            // On or Off is part of the action, so the two states count as separate actions, and
            // the expansion is the label.
            Event("SetupGame", "Required Expansion " + (toggled ? "On" : "Off"), expansionIdentifier);
        }

        public static void LogOptionsCheckboxChanged(string key, bool value)
        {
            // Only an action is sent: the key followed by " On" or " Off", with no label.
            Event("Options", key + (value ? " On" : " Off"));
        }

        #endregion

        #region Deck browser and help

        public static void LogDeckBrowserMenuSelect(string deckIdentifier)
        {
            Event("DeckBrowser", "Menu Select", deckIdentifier);
        }

        public static void LogDeckBrowserNext(string deckIdentifier)
        {
            Event("DeckBrowser", "Next", deckIdentifier);
        }

        public static void LogDeckBrowserPrevious(string deckIdentifier)
        {
            Event("DeckBrowser", "Previous", deckIdentifier);
        }

        public static void LogDeckBrowserShowBio(string deckIdentifier)
        {
            Event("DeckBrowser", "Show Bio", deckIdentifier);
        }

        public static void LogDeckBrowserShowCards(string deckIdentifier)
        {
            Event("DeckBrowser", "Show Cards", deckIdentifier);
        }

        public static void LogDeckBrowserVariantsTapped(string deckIdentifier)
        {
            Event("DeckBrowser", "Variants Tapped", deckIdentifier);
        }

        public static void LogHelpPanelNavigateToSection(string sectionIdentifier)
        {
            Event("Help", "Navigate To Section", sectionIdentifier);
        }

        public static void LogHelpPanelShowPage(HelpPage page)
        {
            Event("Help", "Show Page", page.Identifier);
        }

        #endregion

        #region Store

        public static void LogExpansionInfoShown(string expansionIdentifier, string context)
        {
            // The context is appended to the action, so each context yields its own action, and
            // the expansion is the label.
            Event("ExpansionInfo", "Shown " + context, expansionIdentifier);
        }

        public static void LogExpansionInfoPositiveAction(string expansionIdentifier, string context)
        {
            Event("ExpansionInfo", "Positive Action " + context, expansionIdentifier);
        }

        public static void LogExpansionInfoNegativeAction(string expansionIdentifier, string context)
        {
            Event("ExpansionInfo", "Negative Action " + context, expansionIdentifier);
        }

        public static void LogProductShown(Product product)
        {
            // Each product event in this group is labelled with product.Identifier and differs
            // only in its action, from shown through purchase to download.
            Event("Store", "Product Shown", product.Identifier);
        }

        public static void LogInitiatePurchase(Product product)
        {
            Event("Store", "Initiate Purchase", product.Identifier);
        }

        public static void LogPurchaseTransactionCompleted(Product product)
        {
            Event("Store", "Purchase Completed", product.Identifier);
        }

        public static void LogPurchaseTransactionCancelled(Product product)
        {
            Event("Store", "Purchase Cancelled", product.Identifier);
        }

        public static void LogPurchaseTransactionFailed(Product product)
        {
            Event("Store", "Purchase Failed", product.Identifier);
        }

        public static void LogPurchaseDownloadCompleted(Product product)
        {
            Event("Store", "Download Completed", product.Identifier);
        }

        public static void LogRestorePurchases()
        {
            Event("Store", "Restore Purchases");
        }

        #endregion

        #region Multiplayer and periodicals

        public static void LogMultiplayerQuickPlay(string heroIdentifier)
        {
            // The hero identifier is the label; a later change of hero is sent as its own action
            // by LogMultiplayerQuickPlayHeroChanged.
            Event("Multiplayer", "Quick Play", heroIdentifier);
        }

        public static void LogMultiplayerQuickPlayHeroChanged(string heroIdentifier)
        {
            Event("Multiplayer", "Quick Play Hero Changed", heroIdentifier);
        }

        public static void LogMultiplayerCustomGameCreated(Hashtable settings)
        {
            // A null settings table gives a null label; otherwise the table's ToString text is
            // used.
            Event("Multiplayer", "Custom Game Created", settings != null ? settings.ToString() : null);
        }

        public static void LogMultiplayerGameStarted()
        {
            Event("Multiplayer", "Game Started");
        }

        public static void LogMultiplayerResyncReceived(string key)
        {
            Event("Multiplayer", "Resync Received", key);
        }

        public static void LogMultiplayerPlayQuickPeriodical(Periodical periodical)
        {
            // Periodicals are labelled by their ObjectId.
            Event("Multiplayer", "Play Quick Periodical", periodical.ObjectId);
        }

        public static void LogMultiplayerPlayCustomPeriodical(Periodical periodical)
        {
            Event("Multiplayer", "Play Custom Periodical", periodical.ObjectId);
        }

        public static void LogPeriodicalGamesPlayLocal(Periodical periodical)
        {
            Event("Periodical", "Play Local", periodical.ObjectId);
        }

        public static void LogPeriodicalGamesPlayOnlineQuick(Periodical periodical)
        {
            Event("Periodical", "Play Online Quick", periodical.ObjectId);
        }

        public static void LogPeriodicalGamesPlayOnlineCustom(Periodical periodical)
        {
            Event("Periodical", "Play Online Custom", periodical.ObjectId);
        }

        #endregion
    }
}

/*
 * Shows a one-time announcement panel for one expansion, offering either a purchase prompt or a
 * season-pass re-download prompt. The private ShowExpansionInfo makes the decision and, while
 * doing so, sets the yes-button label, its click handler and the analytics context.
 * GetExpansionPacks, DownloadUpdate and NoClicked are the click targets. After DownloadUpdate
 * starts a download, Update polls its status into the status label and hides the panel once the
 * shown expansion reports as downloaded. The shown identifier, download product and analytics
 * context are shared fields: the decision sets them, and the later handlers and Update read them.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class ExpansionInfoPanel : MonoBehaviour
    {
        public UILabel TitleLabel;
        public UILabel YesButtonLabel;
        public UITexture BackgroundTexture;
        public UIButton YesButton;
        public UIButton NoButton;
        public UILabel StatusLabel;
        public UILabel SubtitleLabel;

        /// <summary>
        /// Season-pass product found for the shown expansion. It stays null when none is found or
        /// the update branch is not taken, and Update reports status only while it is non-null.
        /// </summary>
        [NonSerialized]
        private Product _downloadProduct;
        
        /// <summary>
        /// Set only after the panel is activated. While it is null, Update skips the
        /// download-complete check.
        /// </summary>
        [NonSerialized] 
        private string _showingExpansionIdentifier;

        /// <summary>
        /// Either "GetExpansionPacks" or "UpdateSeasonPass", and it is sent with every analytics
        /// event from this panel. If both branches run, the update branch runs second and its value
        /// wins.
        /// </summary>
        [NonSerialized] 
        private string _analyticsContext;

        /// <summary>
        /// Debug switches that force the purchase or update prompt regardless of saved state, and
        /// that keep the panel open after the download completes.
        /// </summary>
        private bool _debugShowNew = false;
        private bool _debugShowUpdate = false;

        private void Update()
        {
            // Status is polled only after DownloadUpdate has made the label visible and a product
            // was found. An empty status falls back to the store's initialization error, and then
            // to a generic restoring message.
            if (StatusLabel.gameObject.activeSelf && _downloadProduct != null)
            {
                string status = DLCManager.GetStatusForProduct(_downloadProduct.Identifier);
                if (string.IsNullOrEmpty(status))
                {
                    if (!string.IsNullOrEmpty(DLCManager.InitializeErrorMessage))
                    {
                        status = DLCManager.InitializeErrorMessage;
                    }
                    else
                    {
                        status = "Restoring purchases...";
                    }
                }
                StatusLabel.text = status;
            }
            
            // Checked every frame: once the shown expansion is downloaded, the panel deactivates
            // itself unless a debug switch is on.
            if (_showingExpansionIdentifier != null)
            {
                if (DLCHelper.IsExpansionDownloaded(_showingExpansionIdentifier, null))
                {
                    Debug.Log("Download complete!");

                    if (!_debugShowNew && !_debugShowUpdate)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }

        public void ShowExpansionInfo()
        {
            // The expansion and its title are fixed here. The panel is activated only when the
            // private overload, which also configures the buttons, returns true.
            string expansionToShow = "MiniPack2";
            if (ShowExpansionInfo(expansionToShow))
            {
                gameObject.SetActive(true);

                _showingExpansionIdentifier = expansionToShow;
                TitleLabel.text = "Mini-Pack 2 now available!";

                ResourceHelper.LoadDLCStoreBackgroundTexture(BackgroundTexture, expansionToShow);
                
                Analytics.LogExpansionInfoShown(_showingExpansionIdentifier, _analyticsContext);
            }
        }

        /// <summary>
        /// Returns true when the panel should appear. Without debug switches it shows nothing after
        /// its first run, because the shown flag is saved before any other check. Example: a player
        /// with past games who lacks the pack gets the purchase prompt, and a buyer whose pack is
        /// not downloaded gets the update prompt.
        /// </summary>
        private bool ShowExpansionInfo(string expansionIdentifier)
        {
            bool result = false;
            // The key is per expansion, so announcing one expansion does not mark any other as
            // shown.
            string key = expansionIdentifier + GameConstants.ExpansionInfoHasBeenShownKeySuffix;

            if (_debugShowNew || _debugShowUpdate || !PlayerPrefsX.GetBool(key))
            {
                Debug.Log("Checking to see if we should show info for " + expansionIdentifier);

                // Always update this value so we don't show it again
                PlayerPrefsX.SetBool(key, true);

                // Players without past games are treated as new and are not prompted to buy.
                bool hasPastGames = GameSerializer.HasPastGames();
                bool isPurchased = DLCHelper.IsExpansionPurchased(expansionIdentifier);
                
                Debug.Log("hasPastGames = " + hasPastGames + ", isPurchased = " + isPurchased);

                if (_debugShowNew || (!isPurchased && hasPastGames))
                {
                    result = true;
                    
                    _analyticsContext = "GetExpansionPacks";
                    
                    YesButtonLabel.text = "get expansion packs";
                    YesButton.onClick.Add(new EventDelegate(this, "GetExpansionPacks"));

                    // In this case, where this is a returning player, we need to check if they've recently purchased anything, and if so, show an appropriate message
                    bool previouslyPurchased = DLCHelper.ProductDataModel.AllProducts.Any(p => p.Available && p.ExpansionIdentifiers.Count() == 1 && DLCHelper.IsProductPurchased(p));
                    if (previouslyPurchased)
                    {
                        SubtitleLabel.text = "Please re-download your expansion packs to get updated content.";
                    }
                }
                
                // Without debug switches, this branch and the purchase branch exclude each other,
                // since one needs the expansion unowned and this one needs it owned. If both run,
                // both click handlers end up on the button.
                if (_debugShowUpdate || isPurchased)
                {
                    bool isDownloaded = DLCHelper.IsExpansionDownloaded(expansionIdentifier, null);
                    Debug.Log("isDownloaded = " + isDownloaded);
                    if (_debugShowUpdate || !isDownloaded)
                    {
                        result = true;

                        _analyticsContext = "UpdateSeasonPass";
                        
                        YesButtonLabel.text = "download season pass update";
                        YesButton.onClick.Add(new EventDelegate(this, "DownloadUpdate"));

                        // For the update, rather than using either of the simple options, we need to find the Season Pass product we're switching to  
                        Product seasonPass = DLCHelper.ProductDataModel.FindProductsWithExpansion(expansionIdentifier).FirstOrDefault(p => p.ExpansionIdentifiers.Count() > 1);
                        if (seasonPass != null)
                        {
                            _downloadProduct = seasonPass;
                            Debug.Log("Found season pass: " + seasonPass.Identifier);
                        }
                    }
                }
            }

            return result;
        }

        public void GetExpansionPacks()
        {
            // Purchase-branch click handler: logs the positive action and opens the store view.
            Analytics.LogExpansionInfoPositiveAction(_showingExpansionIdentifier, _analyticsContext);

            MenuController.PushViewController("DLCStore");
        }

        public void DownloadUpdate()
        {
            Analytics.LogExpansionInfoPositiveAction(_showingExpansionIdentifier, _analyticsContext);

            DLCHelper.DownloadProduct(_downloadProduct);

            // Showing the status label is what turns on status polling in Update. The label starts
            // with the restoring message until the first poll replaces it.
            YesButton.gameObject.SetActive(false);
            NoButton.gameObject.SetActive(false);
            StatusLabel.gameObject.SetActive(true);
            StatusLabel.text = "Restoring purchases...";
        }

        public void NoClicked()
        {
            // Dismisses the panel without touching saved state, because the shown flag was already
            // stored when the decision ran.
            Analytics.LogExpansionInfoNegativeAction(_showingExpansionIdentifier, _analyticsContext);

            gameObject.SetActive(false);
        }
    }
}

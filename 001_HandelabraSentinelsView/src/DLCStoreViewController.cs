/*
 * Runs a DLC store screen. At Start it builds one cell per product from a data asset into a grid,
 * subscribes to each cell's selection event, and selects the product named by a custom URL
 * parameter or else the first product. The selected product is shared state: UpdateControls fills
 * the labels from it when a product is selected, and Update repeats that about once per second.
 * Buy chooses between connecting, a low-space error, a confirmation when an owned product already
 * covers the selection, buying, and downloading. Buy, download and restore run as coroutines that
 * first wait for DLCManager to initialize or report an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class DLCStoreViewController: MonoBehaviour
    {
        public UIGrid Grid;

        public UILabel BuyButtonLabel;
        public UILabel TitleLabel;
        public UILabel DescriptionLabel;
        public UILabel PriceLabel;
        public UILabel SizeLabel;

        public TextAsset ProductData;
        public GameObject ProductCellPrefab;

        public UIPanel ConfirmationPanel;
        public UILabel ConfirmationLabel;

        public UITexture BackgroundTexture;
        public UILabel StatusLabel;
        public UISprite TextBackgroundSprite;

        public UIScrollView ProductScrollView;

        public UIButton RestorePurchasesButton;

        public UIPanel ErrorPanel;
        public UILabel ErrorLabel;

        /// <summary>
        /// Set only by OnProductSelected. Update skips refreshing while it is null, but Buy and
        /// UpdateControls read it without a check, so they rely on Start having selected a product.
        /// </summary>
        [NonSerialized]
        private Product _selectedProduct;

        /// <summary>
        /// Seconds until the next refresh. It starts at zero, so the first Update after a selection
        /// refreshes at once; after that the timer resets to one second.
        /// </summary>
        [NonSerialized]
        private float _updateTimeout;

        void Start()
        {
            // The data model must be initialized before AllProducts is read below.
            DLCHelper.InitializeProductDataModel(ProductData);

            ProductScrollView.ResetPosition();

            var products = DLCHelper.ProductDataModel.AllProducts;
            foreach(var product in products)
            {
                // Each cell is added as a child of the grid, and its selection event is routed to
                // OnProductSelected, so tapping any cell changes the shared selection.
                GameObject productCell = NGUITools.AddChild(Grid.gameObject, ProductCellPrefab);
                DLCStoreProductCell script = productCell.GetComponent<DLCStoreProductCell>();
                script.ConfigureWithProduct(product);
                script.onProductSelected += OnProductSelected;
            }
                
            // Repositioning is flagged only after all cells exist, and the scroll view is reset
            // again so it matches the filled grid.
            Grid.repositionNow = true;
            ProductScrollView.ResetPosition();

            // A "product" parameter picks the first product shown. An identifier that matches
            // nothing falls back to the first product. First throws if the data model has no
            // products.
            var parameters = CustomURLHelper.GetParametersForAction("screen", Application.loadedLevelName, true);
            if(parameters != null && parameters.ContainsKey("product"))
            {
                var productId = parameters["product"];
                Debug.Log("Custom URL product: " + productId);

                var product = products.FirstOrDefault(p => p.Identifier == productId);
                if(product == null)
                    product = products.First();

                OnProductSelected(product);
            }
            else
                OnProductSelected(products.First());
        }

        void Update()
        {
            // The countdown limits UpdateControls to about once a second, so status changes
            // reported by DLCManager appear without rebuilding labels every frame.
            _updateTimeout -= Time.deltaTime;
            if(_selectedProduct != null && _updateTimeout <= 0)
            {
                UpdateControls();
                _updateTimeout = 1.00f;
            }
        }
        
        void OnProductSelected(Product product)
        {
            // Logged each time a product is selected, including the selection made at startup.
            Analytics.LogProductShown(product);

            _selectedProduct = product;
            UpdateControls();

            ResourceHelper.LoadDLCStoreBackgroundTexture(BackgroundTexture, product.Identifier);

            // The sprite is tinted only when the product gives a hex colour; otherwise it keeps
            // the colour of the last product that set one.
            if(product.BackgroundColor != null)
                TextBackgroundSprite.color = HexColor.HexToRGB(product.BackgroundColor);
        }

        void UpdateControls()
        {
            TitleLabel.text = DLCHelper.LocalizedTitleForProduct(_selectedProduct);

            // "{BR}" markers in the description become line breaks.
            if(_selectedProduct.Description != null)
                DescriptionLabel.text = _selectedProduct.Description.Replace("{BR}", Environment.NewLine);
            else 
                DescriptionLabel.text = null;

            // The restore button is shown by default and hidden only while the store is not
            // connected.
            RestorePurchasesButton.gameObject.SetActive(true);

            // Button states: not connected gives "connect to store" (Buy then only starts
            // initialization); not purchased shows the price with "buy"; purchased and downloaded
            // gives "redownload"; purchased but not downloaded gives "download".
            if(!DLCManager.Initialized)
            {
                BuyButtonLabel.text = "connect to store";
                RestorePurchasesButton.gameObject.SetActive(false);
            }
            else
            {
                if(!DLCHelper.IsProductPurchased(_selectedProduct))
                {
                    PriceLabel.text = DLCHelper.LocalizedPriceForProduct(_selectedProduct);
                    BuyButtonLabel.text = "buy";
                }
                else if(DLCHelper.IsProductDownloaded(_selectedProduct))
                {
                    PriceLabel.text = "{purchased & downloaded}";
                    BuyButtonLabel.text = "redownload";
                }
                else
                {
                    PriceLabel.text = "{purchased, but not downloaded}";
                    BuyButtonLabel.text = "download";
                }
            }

            int? downloadSize = _selectedProduct.DownloadSize;
            int? installedSize = _selectedProduct.InstalledSize;

            // Sizes are shown only when both are known; for example, 500 and 1200 give "Download:
            // 500 MB" and "Installed: 1200 MB" on two lines.
            if(downloadSize != null && installedSize != null)
                SizeLabel.text = string.Format("Download: {0} MB\nInstalled: {1} MB", downloadSize, installedSize);
            else 
                SizeLabel.text = null;

            // While not connected, the status is the initialization error or a connecting message,
            // so it is never null there. Once connected, it is the per-product status, falling
            // back to any initialization error.
            string status = null;

            if(!DLCManager.Initialized)
            {
                status = DLCManager.InitializeErrorMessage;
				
				if(status == null)
					status = "Attempting to connect to the store...";
            }
            else
            {
                status = DLCManager.GetStatusForProduct(_selectedProduct.Identifier);

                if(status == null)
                    status = DLCManager.InitializeErrorMessage;
            }

            StatusLabel.text = status;
            StatusLabel.gameObject.SetActive(status != null);

            // Any status message replaces the price and size, so while not connected the price
            // label is always cleared.
            if(status != null)
            {
                PriceLabel.text = null;
                SizeLabel.text = null;
            }
        }

        public void Buy()
        {
            if(!DLCManager.Initialized)
                StartCoroutine(InitializeManager());
            else
            {
                int? downloadSize = _selectedProduct.DownloadSize;
                int? installedSize = _selectedProduct.InstalledSize;

                bool insufficientSpace = false;

                int? freeMBytes = null;
                int? requiredMBytes = null;

                // The free-space check runs only when both sizes are known. It queries Android
                // through JNI, and the flag test picks the external storage directory when the app
                // is installed externally, else the data directory.
                if(downloadSize != null && installedSize != null)
                {
                    try
                    {
                        string directoryName = "getDataDirectory";

                        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                        {
                            var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                            var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                            var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", Application.identifier, 0); 
                            var appInfo = packageInfo.Get<AndroidJavaObject>("applicationInfo");
                            
                            int externalFlag = appInfo.GetStatic<int>("FLAG_EXTERNAL_STORAGE");

                            // Bitmask test: true only if every bit of FLAG_EXTERNAL_STORAGE is set
                            // in the app's flags.
                            bool external = (appInfo.Get<int>("flags") & externalFlag) == externalFlag;

                            Debug.Log("isExternal: " + external);

                            if(external)
                                directoryName = "getExternalStorageDirectory";
                        }

                        AndroidJavaClass environmentClass = new AndroidJavaClass("android.os.Environment");

                        var directoryObj = environmentClass.CallStatic<AndroidJavaObject>(directoryName);
                        var directoryPath = directoryObj.Call<string>("getAbsolutePath");

                        Debug.Log("environment path is " + directoryPath);
                        Debug.Log("Calling StatFs with " + directoryPath);

                        AndroidJavaObject statObj = new AndroidJavaObject("android.os.StatFs", directoryPath);

                        var availableBlocks = statObj.Call<long>("getAvailableBlocksLong");
                        var blockSize = statObj.Call<long>("getBlockSizeLong");

                        // Example: 1,000,000 available blocks of 4096 bytes make 4,096,000,000
                        // bytes, and dividing by 1048576 gives 3906 MB after truncation.
                        var freeBytes = availableBlocks * blockSize;

                        freeMBytes = (int)(freeBytes / 1048576);
                        // Space needed is the download plus the installed size, both held at once
                        // during installation; for example, 500 + 1200 = 1700 MB.
                        requiredMBytes = (downloadSize != null && installedSize != null) ? downloadSize.Value + installedSize.Value : (int?)null;
                    }
                    catch(Exception ex)
                    {
                        Debug.LogError("Could not determine free space available.");
                        Debug.LogException(ex);
                    }

					if(freeMBytes != null && requiredMBytes != null)
					{
						Debug.Log("Available: " + freeMBytes + ", required: " + requiredMBytes);
						// Insufficient only when both values are known and free is strictly less
						// than required; for example, 1600 < 1700 shows the warning.
						insufficientSpace = freeMBytes != null && requiredMBytes != null && freeMBytes.Value < requiredMBytes.Value;
					}
                }
                
                if(insufficientSpace)
                {
                    Debug.Log("Showing size warning!");
                    
					// Megabytes are converted with 1024; for example, 1700 MB is 1.66 GB and
					// prints as "1.7" with the "F1" format.
					double freeGBytes = freeMBytes.Value / 1024.00;
					double requiredGBytes = requiredMBytes.Value / 1024.00;
					
                    var message = string.Format("The installation process of [b]{0}[/b] temporarily requires [b]{1} MB ({2} GB)[/b] of free space. This device has [b]{3} MB ({4} GB)[/b] available. Please clear some space by removing apps or media.", _selectedProduct.Title, requiredMBytes, requiredGBytes.ToString("F1"), freeMBytes, freeGBytes.ToString("F1"));
					
					ErrorLabel.text = message;
                    ErrorPanel.gameObject.SetActive(true);
                }
                else if(!DLCHelper.IsProductPurchased(_selectedProduct))
                {
                    Product alreadyPurchasedProduct = null;

                    // The ownership check applies only to products with exactly one expansion. The
                    // first other available product that includes that expansion and is already
                    // purchased triggers a confirmation instead of a direct purchase.
                    if(_selectedProduct.ExpansionIdentifiers.Count() == 1)
                    {
                        foreach(var product in DLCHelper.ProductDataModel.AvailableProducts)
                        {
                            if(product != _selectedProduct)
                            {
                                // With a one-element list, All is true exactly when the other
                                // product's expansion identifiers contain that single expansion.
                                if(_selectedProduct.ExpansionIdentifiers.All(e => product.ExpansionIdentifiers.Contains(e)))
                                {
                                    if(DLCHelper.IsProductPurchased(product))
                                    {
                                        alreadyPurchasedProduct = product;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if(alreadyPurchasedProduct != null)
                    {
                        Debug.Log("Already own " + alreadyPurchasedProduct.Identifier);
                        var message = string.Format("You already own [b]{0}[/b], which contains all of the content in [b]{1}[/b]. Are you sure you want to buy [b]{1}[/b]?", DLCHelper.LocalizedTitleForProduct(alreadyPurchasedProduct), DLCHelper.LocalizedTitleForProduct(_selectedProduct));
                        ConfirmationLabel.text = message;
                        ConfirmationPanel.gameObject.SetActive(true);
                    }
                    else
                        StartCoroutine(InitializeAndBuy(_selectedProduct));
                }
                else
                    StartCoroutine(InitializeAndDownload(_selectedProduct));
            }
        }

        public void ConfirmBuy()
        {
            // Buys whatever product is selected at the moment of confirmation, then hides the
            // panel.
            StartCoroutine(InitializeAndBuy(_selectedProduct));
            ConfirmationPanel.gameObject.SetActive(false);
        }

        public void RestorePurchases()
        {
            StartCoroutine(InitializeAndRestorePurchases());
        }

        /// <summary>
        /// Returns at once if the manager is already initialized. Otherwise it starts
        /// initialization and waits frame by frame until it succeeds or sets an error message,
        /// logging a warning if it failed.
        /// </summary>
        IEnumerator InitializeManager()
        {
            if(!DLCManager.Initialized)
            {
                Debug.Log("Initializating the DLC manager");
                DLCManager.Initialize();
                Debug.Log("Waiting for the DLC manager to initialize");

                while(!DLCManager.Initialized && DLCManager.InitializeErrorMessage == null)
                    yield return null;
            }

            if(!DLCManager.Initialized)
                Debug.LogWarning("The DLC manager did not initialize.");
        }

        IEnumerator InitializeAndBuy(Product product)
        {
            // Waits for the nested initialization coroutine. The purchase is attempted only if
            // initialization succeeded; on failure nothing is bought, and UpdateControls shows the
            // error.
            if(!DLCManager.Initialized)
                yield return StartCoroutine(InitializeManager());

            if(DLCManager.Initialized)
            {
                bool result = DLCHelper.PurchaseProduct(product);
                Debug.Log("PurchaseProduct returned " + result);
            }
        }

        IEnumerator InitializeAndDownload(Product product)
        {
            if(!DLCManager.Initialized)
                yield return StartCoroutine(InitializeManager());

            if(DLCManager.Initialized)
            {
                bool result = DLCHelper.DownloadProduct(product);
                Debug.Log("DownloadProduct returned " + result);
            }
        }

        IEnumerator InitializeAndRestorePurchases()
        {
            // Existing per-product statuses are cleared before restoring, so messages from earlier
            // operations do not remain on the status label.
            DLCManager.ClearAllStatuses();

            if(!DLCManager.Initialized)
                yield return StartCoroutine(InitializeManager());

            if(DLCManager.Initialized)
                DLCHelper.RestorePurchases();
        }
    }
}

/*
 * Keeps a single, persistent Unity component that links the game's downloadable products to the
 * Unibill store and tracks a status message for each product. On Awake, when a ProductData text
 * asset is assigned, it builds the shared product model through DLCHelper, subscribes to
 * Unibiller's events and asks Unibiller to initialise with the available products. Initialized
 * becomes true only later, when the biller-ready callback reports a state other than
 * CRITICAL_ERROR. Purchase and download callbacks arrive with Unibill item IDs, are mapped back to
 * products, and update a status dictionary keyed by each product's own Identifier, which the
 * static getters and setters read and write.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.View
{
    public class DLCManager : MonoBehaviour 
    {
        #region Static Members

        /// <summary>
        /// When no instance exists, reading this creates a new game object and adds the component
        /// to it; AddComponent runs Awake, which stores the new component in s_instance. A manager
        /// made this way has no ProductData assigned, so it skips the store setup.
        /// </summary>
        static DLCManager Instance
        {
            get
            {
                // Creates the game object an adds this component to it if it doesn't exist already
                return s_instance ?? new GameObject(typeof(DLCManager).Name).AddComponent<DLCManager>();
            }
        }

        /// <summary>
        /// Because it goes through Instance, merely checking this can create the manager object. It
        /// stays false until onUnibillerReady runs with a non-critical state.
        /// </summary>
        public static bool Initialized
        {
            get
            {
                return Instance.m_bInitialized;
            }
        }

        /// <summary>
        /// Holds a user-facing message after the biller reports CRITICAL_ERROR. It is cleared by a
        /// successful ready callback or by each Initialize call made while not yet initialized.
        /// </summary>
        public static string InitializeErrorMessage;

        #endregion Static Members

        /////////////////////////////////////////////////////////////////////////////////////////////
        #region Inspector Members

        public TextAsset ProductData;

        #endregion Inspector Members

        /////////////////////////////////////////////////////////////////////////////////////////////
        #region Member Variables

        [NonSerialized]
        private string _productIdentifierForNextEvent;

        #endregion Member Variables

        /////////////////////////////////////////////////////////////////////////////////////////////
        #region Member Fields

        [NonSerialized]
        private static DLCManager s_instance;		// The one and only instance of this component for the entire game

        /// <summary>
        /// Only onUnibillerReady writes this, so nothing else can mark the manager as ready.
        /// </summary>
        [NonSerialized]
        private bool m_bInitialized;

        /// <summary>
        /// Maps a product Identifier, not its Unibill ID, to the status text; a null value and a
        /// missing key read back the same way.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, string> _productStatus = new Dictionary<string, string>();

        #endregion Member Fields

        /////////////////////////////////////////////////////////////////////////////////////////////
        #region Events

        // Called on the frame when any script is about to be executed
        void Awake()
        {
            // A later copy of the component destroys its own game object and stops, leaving the
            // existing singleton and its event subscriptions in place.
            if (s_instance != null)
            {
                Destroy(gameObject);
                return;
            }

            // Enforce singleton pattern
            s_instance = this;
            // Keeps the manager alive across scene loads, so the Unibiller subscriptions made
            // below stay attached.
            DontDestroyOnLoad(gameObject);

            // Without product data there is nothing to register with the store, so neither the
            // handlers nor Initialize are hooked up.
            if (ProductData != null)
            {
                // The model has to exist before Initialize, which reads
                // DLCHelper.ProductDataModel.AvailableProducts.
                DLCHelper.InitializeProductDataModel(ProductData);

                // The handlers are attached before Initialize is called, so any callback it raises
                // already finds its handler.
                Unibiller.onBillerReady += onUnibillerReady;
                Unibiller.onTransactionsRestored += onUnibillerTransactionsRestored;
                Unibiller.onPurchaseCancelled += onUnibillerCancelled;
                Unibiller.onPurchaseFailed += onUnibillerFailed;
                Unibiller.onPurchaseCompleteEvent += onUnibillerPurchased;
                Unibiller.onPurchaseDeferred += onUnibillerDeferred;
                Unibiller.onDownloadProgressedEvent += onUnibillerDownloadProgressedEvent;
                Unibiller.onDownloadFailedEvent += onUnibillerDownloadFailedEvent;
                Unibiller.onDownloadCompletedEventString += onUnibillerDownloadCompletedEventString;

                Initialize();
            }
        }

        // Called when a component is first enabled
        private void Start()
        {
        }

        /// <summary>
        /// Does nothing once the biller has reported ready. Before that, it can be called again,
        /// and each call resends the whole product list to Unibiller. Every product is registered
        /// under its UnibillIdentifier as a non-consumable.
        /// </summary>
        public static void Initialize()
        {
            if (!Initialized)
            {
                InitializeErrorMessage = null;

                // Only products whose "available" flag is true are registered with the store.
                var products = DLCHelper.ProductDataModel.AvailableProducts;
                var definitions = products.Select(p => new Unibill.ProductDefinition(p.UnibillIdentifier, PurchaseType.NonConsumable));

                Unibiller.Initialise(new List<Unibill.ProductDefinition>(definitions));
            }
        }

        /// <summary>
        /// Storing null keeps the key, but GetStatusForProduct then returns null, the same as for
        /// an unknown product.
        /// </summary>
        public static void SetStatusForProduct(string productIdentifier, string status)
        {
            Instance._productStatus[productIdentifier] = status;
        }

        public static string GetStatusForProduct(string productIdentifier)
        {
            string status;
            Instance._productStatus.TryGetValue(productIdentifier, out status);
            return status;
        }

        public static void ClearAllStatuses()
        {
            Instance._productStatus.Clear();
        }

        // Called when this component is about to be destroyed
        private void OnDestroy()
        {
            // Only the registered singleton clears s_instance, so destroying a duplicate cannot
            // unregister the live manager.
            if (s_instance != this)
            {
                return;
            }

            // We are no longer a valid instance
            s_instance = null;

            // don't do anything else if we were not initialized to begin with
            if (!m_bInitialized)
            {
                return;
            }
        }

        // Called every frame after every other enabled component is Update()'d.
        private void Update()
        {
            // don't do anything else if we were not yet initialized
            if (!m_bInitialized)
            {
                return;
            }
        }

        // Called when this component becomes enabled and active
        private void OnEnable()
        {
            // Re-registers this component if s_instance has been cleared, for instance after the
            // previous singleton was destroyed.
            if (s_instance == null)
            {
                s_instance = this;
            }

            // don't do anything else if we were not yet initialized
            if (!m_bInitialized)
            {
                return;
            }
        }

        // - - - - U N I B I L L   E V E N T   H A N D L E R S - - - -

        void onUnibillerReady(UnibillState state) {
            Debug.Log("onBillerReady: " + state);

            // Any state other than CRITICAL_ERROR counts as ready.
            m_bInitialized = state != UnibillState.CRITICAL_ERROR;

            if (!m_bInitialized) {
                InitializeErrorMessage = "Could not connect to the store. Make sure you are connected to the Internet.";
            }
            else {
                InitializeErrorMessage = null;
            }
        }

        void onUnibillerTransactionsRestored(bool success) {
            Debug.Log("Transactions restored: " + success);
        }

        void onUnibillerPurchased(PurchaseEvent e) {
            Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
            Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.Id, Unibiller.GetPurchaseCount(e.PurchasedItem)));

            // Starts the content download right after purchase. Its progress, failure and
            // completion then arrive through the download handlers below, under the same item ID.
            Unibiller.DownloadContent(e.PurchasedItem.Id, e.PurchasedItem);

            // Unibill IDs are matched against each product's GoogleProductID; an item with no
            // matching product is only logged.
            Product product = DLCHelper.ProductDataModel.FindProductByUnibillerID(e.PurchasedItem.Id);
            if (product != null)
            {
                // Once the Unibill download is started we don't need to keep track of this product's status
                SetStatusForProduct(product.Identifier, null);
                Analytics.LogPurchaseTransactionCompleted(product);
            }
        }

        void onUnibillerCancelled(PurchasableItem item) {
            Debug.Log("Purchase cancelled: " + item.Id);

            Product product = DLCHelper.ProductDataModel.FindProductByUnibillerID(item.Id);
            if (product != null)
            {
                SetStatusForProduct(product.Identifier, null);
                Analytics.LogPurchaseTransactionCancelled(product);
            }
        }

        void onUnibillerDeferred(PurchasableItem item) {
            Debug.Log("Purchase deferred: " + item.Id);
        }

        void onUnibillerFailed(PurchasableItem item) {
            Debug.Log("Purchase failed: " + item.Id);

            Product product = DLCHelper.ProductDataModel.FindProductByUnibillerID(item.Id);
            if (product != null)
            {
                SetStatusForProduct(product.Identifier, "Transaction failed.");
                Analytics.LogPurchaseTransactionFailed(product);
            }
        }

        void onUnibillerDownloadProgressedEvent(string itemId, int progress) {
            Debug.Log("Download: " + itemId + " " + progress);

            Product product = DLCHelper.ProductDataModel.FindProductByUnibillerID(itemId);
            if (product != null)
            {
                // Progress at 99 or above shows the processing message instead of a percentage.
                // For example, 42 gives "Downloading, 42% complete...", while 99 and 100 give the
                // processing text.
                if (progress >= 99)
                {
                    SetStatusForProduct(product.Identifier, "Processing files (may take several minutes)...");
                }
                else
                {
                    SetStatusForProduct(product.Identifier, string.Format("Downloading, {0}% complete...", progress));
                }
            }
        }

        void onUnibillerDownloadFailedEvent(string itemId, string message) {
            Debug.LogError("Download of " + itemId + " failed: " + message);

            Product product = DLCHelper.ProductDataModel.FindProductByUnibillerID(itemId);
            if (product != null)
            {
                // The failure text stays until a later event or ClearAllStatuses replaces it.
                SetStatusForProduct(product.Identifier, "Download failed: " + message);
            }
        }

        void onUnibillerDownloadCompletedEventString(string itemId, string dir) {
            Debug.Log("Completed download: " + itemId + " in directory " + dir);

            Product product = DLCHelper.ProductDataModel.FindProductByUnibillerID(itemId);
            if (product != null)
            {
                // Once the download completes we don't need to keep track of this product's status
                SetStatusForProduct(product.Identifier, null);
                Analytics.LogPurchaseDownloadCompleted(product);
            }
        }


        #endregion Events
        /////////////////////////////////////////////////////////////////////////////////////////////
    }
}

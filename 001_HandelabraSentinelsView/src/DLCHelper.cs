using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    public class DLCHelper
    {
        public static ProductDataModel ProductDataModel { get; private set; }
        public static void InitializeProductDataModel(TextAsset textAsset)
        {
            if (ProductDataModel == null)
            {
                ProductDataModel = new ProductDataModel(textAsset.text);
            }
        }

        public static IEnumerable<string> AllPlayableDeckIdentifiers
        {
            get
            {
                return AllBaseDeckIdentifiers.Union(UnlockedExpansionDeckIdentifiers);
            }
        }

        public static IEnumerable<string> AllPlayableHeroIdentifiers
        {
            get
            {
                return DeckDefinition.AvailableHeroes.Except(AllExpansionHeroIdentifiers).Union(UnlockedExpansionHeroIdentifiers);
            }
        }

        public static IEnumerable<string> AllPlayableVillainIdentifiers
        {
            get
            {
                return DeckDefinition.AvailableVillains.Except(AllExpansionVillainIdentifiers).Union(UnlockedExpansionVillainIdentifiers);
            }
        }

        public static IEnumerable<string> AllPlayableEnvironmentIdentifiers
        {
            get
            {
                return DeckDefinition.AvailableEnvironments.Except(AllExpansionEnvironmentIdentifiers).Union(UnlockedExpansionEnvironmentIdentifiers);
            }
        }

        public static IEnumerable<string> AllDeckIdentifiers
        {
            get
            {
                return DeckDefinition.AvailableHeroes
                            .Union(DeckDefinition.AvailableVillains)
                            .Union(DeckDefinition.AvailableEnvironments);
            }
        }

        public static IEnumerable<string> UnlockedExpansionDeckIdentifiers
        {
            get
            {
                if (ProductDataModel == null)
                {
                    Debug.LogWarning("Product data model not initialized!");
                    return new List<string>();
                }
                return AllExpansionDeckIdentifiers.Where(identifier =>
                    !Engine.TrackedPreferences.PlayFreemiumMode ||
                    IsDeckPurchased(identifier)
                );
            }
        }

        public static IEnumerable<string> UnlockedExpansionHeroIdentifiers
        {
            get
            {
                if (ProductDataModel == null)
                {
                    Debug.LogWarning("Product data model not initialized!");
                    return new List<string>();
                }
                return AllExpansionHeroIdentifiers.Where(identifier =>
                        !Engine.TrackedPreferences.PlayFreemiumMode ||
                        IsDeckPurchased(identifier));
            }
        }

        public static IEnumerable<string> UnlockedExpansionVillainIdentifiers
        {
            get
            {
                if (ProductDataModel == null)
                {
                    Debug.LogWarning("Product data model not initialized!");
                    return new List<string>();
                }
                return AllExpansionVillainIdentifiers.Where(identifier =>
                        !Engine.TrackedPreferences.PlayFreemiumMode ||
                        IsDeckPurchased(identifier));
            }
        }

        public static IEnumerable<string> UnlockedExpansionEnvironmentIdentifiers
        {
            get
            {
                if (ProductDataModel == null)
                {
                    Debug.LogWarning("Product data model not initialized!");
                    return new List<string>();
                }
                return AllExpansionEnvironmentIdentifiers.Where(identifier =>
                        !Engine.TrackedPreferences.PlayFreemiumMode ||
                        IsDeckPurchased(identifier));
            }
        }

        public static IEnumerable<string> AllBaseDeckIdentifiers
        {
            get
            {
                return AllDeckIdentifiers.Except(AllExpansionDeckIdentifiers);
            }
        }

        public static IEnumerable<string> AllExpansionDeckIdentifiers
        {
            get
            {
                if (ProductDataModel == null)
                {
                    Debug.LogWarning("Product data model not initialized!");
                    return new List<string>();
                }
                return ProductDataModel.AllExpansionDeckIdentifiers;
            }
        }

        public static IEnumerable<string> AllExpansionHeroIdentifiers
        {
            get
            {
                if (ProductDataModel == null)
                {
                    Debug.LogWarning("Product data model not initialized!");
                    return new List<string>();
                }
                return ProductDataModel.AllExpansionHeroDeckIdentifiers;
            }
        }

        public static IEnumerable<string> AllExpansionVillainIdentifiers
        {
            get
            {
                if (ProductDataModel == null)
                {
                    Debug.LogWarning("Product data model not initialized!");
                    return new List<string>();
                }
                return ProductDataModel.AllExpansionVillainDeckIdentifiers;
            }
        }

        public static IEnumerable<string> AllExpansionEnvironmentIdentifiers
        {
            get
            {
                if (ProductDataModel == null)
                {
                    Debug.LogWarning("Product data model not initialized!");
                    return new List<string>();
                }
                return ProductDataModel.AllExpansionEnvironmentDeckIdentifiers;
            }
        }

        public static IEnumerable<string> AllPurchasedAndDownloadedExpansionIdentifiers
        {
            get
            {
                if (ProductDataModel == null)
                {
                    Debug.LogWarning("Product data model not initialized!");
                    return new List<string>();
                }
                return ProductDataModel.AllExpansionIdentifiers.Where(e => IsExpansionPurchased(e) && IsExpansionDownloaded(e));
            }
        }

        public static IEnumerable<string> AllUnpurchasedAndDownloadedExpansionIdentifiers
        {
            get
            {
                if (ProductDataModel == null)
                {
                    Debug.LogWarning("Product data model not initialized!");
                    return new List<string>();
                }
                return ProductDataModel.AllExpansionIdentifiers.Where(e => !IsExpansionPurchased(e) && IsExpansionDownloaded(e));
            }
        }

        public static string AssetBundlePathForExpansionIdentifier(string expansionIdentifier, Product product = null)
        {
            DebugLogger.LogForAmazon("AssetBundlePathForExpansionIdentifier: " + expansionIdentifier + ", product = " + product);
            string folder = null;
            string filename = null;
            filename = string.Format("{0}-Android.unity3d", expansionIdentifier);
            if (product != null)
            {
                folder = product.UnibillerDownloadPath;
            }
            else
            {
                var candidateProducts = ProductDataModel.FindProductsWithExpansion(expansionIdentifier).Where((p) => { return IsProductPurchased(p.Identifier); });
                foreach (var candidateProduct in candidateProducts)
                {
                    DebugLogger.LogForAmazon("AssetBundlePathForExpansionIdentifier: Checking product " + candidateProduct);
                    string downloadFolder = candidateProduct.UnibillerDownloadPath;
                    if (!string.IsNullOrEmpty(downloadFolder) && File.Exists(Path.Combine(downloadFolder, filename)))
                    {
                        folder = downloadFolder;
                        break;
                    }
                }
            }

            string path = null;
            DebugLogger.LogForAmazon("AssetBundlePathForExpansionIdentifier: folder = " + folder + ", filename = " + filename);
            if (!string.IsNullOrEmpty(folder) && !string.IsNullOrEmpty(filename))
            {
                path = Path.Combine(folder, filename);
            }
            DebugLogger.LogForAmazon("AssetBundlePathForExpansionIdentifier result: " + path);
            return path;
        }

        public static bool IsDeckDownloaded(string deckIdentifier)
        {
            Expansion expansion = ProductDataModel.FindExpansionWithDeckIdentifier(deckIdentifier);
            if (expansion == null)
            {
                // deck isn't part of an expansion
                return true;
            }

            return IsExpansionDownloaded(expansion.Identifier);
        }

        public static bool IsExpansionDownloaded(string expansionIdentifier, Product product = null)
        {
            var path = AssetBundlePathForExpansionIdentifier(expansionIdentifier, product);
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                return true;
            }
            else
            {
                if (!string.IsNullOrEmpty(path))
                {
                    DebugLogger.LogForAmazon("!IsExpansionDownloaded(" + expansionIdentifier + "): " + path + " does not exist?");
                }
            }
            return false;
        }

        public static bool IsProductDownloaded(Product product)
        {
            if (string.IsNullOrEmpty(product.Expansion))
            {
                return true;
            }
            var result = IsExpansionDownloaded(product.Expansion, product);
            DebugLogger.LogForAmazon("isProductDownloaded(" + product + ") = " + result);
            return result;
        }

        public static bool IsProductDownloaded(string productIdentifier)
        {
            var product = ProductDataModel.FindProduct(productIdentifier);
            if (product == null)
            {
                return true;
            }
            var result = IsProductDownloaded(product);
            return result;
        }

        public static bool IsDeckPurchased(string deckIdentifier)
        {
            Expansion expansion = ProductDataModel.FindExpansionWithDeckIdentifier(deckIdentifier);
            if (expansion == null)
            {
                // deck isn't part of an expansion
                return true;
            }

            return IsExpansionPurchased(expansion.Identifier);
        }

        public static bool IsExpansionPurchased(string expansionIdentifier)
        {
            foreach (var product in ProductDataModel.FindProductsWithExpansion(expansionIdentifier))
            {
                if (IsProductPurchased(product.Identifier))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsProductPurchased(Product product)
        {
            return IsProductPurchased(product.Identifier);
        }

        public static bool IsProductPurchased(string productIdentifier)
        {
            if (!DLCManager.Initialized)
            {
                return false;
            }

#if UNITY_ANDROID && !UNITY_EDITOR
#if DEBUG
            Debug.Log("--> DLCHelper.IsProductPurchased: " + productIdentifier + " isOwned: " + Unibiller.GetPurchaseState(productIdentifier));
#endif
#endif
            var result = Unibiller.GetPurchaseState(ProductDataModel.FindProduct(productIdentifier).UnibillIdentifier) == PurchaseState.Purchased;
            return result;
        }

        public static string LocalizedTitleForProduct(Product product)
        {
            string localizedTitle = product.Title;
            if (DLCManager.Initialized)
            {
                PurchasableItem item = Unibiller.GetPurchasableItemById(product.UnibillIdentifier);
                if (!String.IsNullOrEmpty(item.localizedTitle))
                {
                    localizedTitle = item.localizedTitle.Replace(" (Sentinels of the Multiverse)", string.Empty);
                }
            }

            return localizedTitle;
        }
        public static string LocalizedPriceForProduct(Product product)
        {
            string localizedPrice = null;
            if (DLCManager.Initialized)
            {
                PurchasableItem item = Unibiller.GetPurchasableItemById(product.UnibillIdentifier);
                if (!String.IsNullOrEmpty(item.localizedPriceString))
                {
                    localizedPrice = item.localizedPriceString;
                }
            }

            return localizedPrice;
        }

        public static bool PurchaseProduct(Product product)
        {
            bool success = false;
            Analytics.LogInitiatePurchase(product);

            if (DLCManager.Initialized)
            {
                DLCManager.SetStatusForProduct(product.Identifier, "Purchasing...");
                success = true;
                Unibiller.initiatePurchase(product.UnibillIdentifier, string.Empty);
            }

            if (!success)
            {
                DLCManager.SetStatusForProduct(product.Identifier, "Could not purchase. Make sure you are connected to the Internet.");
            }

            return success;
        }

        public static bool DownloadProduct(Product product)
        {
            if (!String.IsNullOrEmpty(product.Expansion))
            {
                DLCManager.SetStatusForProduct(product.Identifier, "Installed.");
            }

            return true;
        }
        public static void ViewInSteamStore(Product product)
        {
        }

        public static void RestorePurchases()
        {
            Analytics.LogRestorePurchases();

#pragma warning disable
            if (DLCManager.Initialized)
            {
                Unibiller.restoreTransactions();
            }
#pragma warning restore
        }
    }
}

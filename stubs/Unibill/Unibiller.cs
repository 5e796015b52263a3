// Stand-in for Unibill's Unibiller and its item/event types (global namespace). There is no store: the
// catalogue the client passes in is listed, every purchase answers unpaid (onPurchaseFailed) and every
// restore finds nothing. Only a test's own call (MarkOwnedForTest) makes a product owned.
#pragma warning disable 0067 // events the client subscribes to that nothing here raises
using System;
using System.Collections.Generic;
using Unibill.Impl;

public enum UnibillState
{
	SUCCESS,
	CRITICAL_ERROR
}

public enum PurchaseType
{
	NonConsumable
}

public enum PurchaseState
{
	NotPurchased,
	Purchased
}

public class PurchasableItem
{
	public string Id { get; private set; }
	/// <summary>The store's title (empty: the client keeps the catalogue's) and price (from the catalogue).</summary>
	public string localizedTitle = string.Empty;
	public string localizedPriceString = string.Empty;

	public PurchasableItem(string id, PurchaseType purchaseType)
	{
		Id = id;
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; }
}

public static class Unibiller
{
	private static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
	private static readonly HashSet<string> owned = new HashSet<string>();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseDeferred;
	public static event Action<string, int> onDownloadProgressedEvent;
	public static event Action<string, string> onDownloadFailedEvent;
	public static event Action<string, string> onDownloadCompletedEventString;

	/// <summary>Lists the given products, with the prices the catalogue (Resources/ProductData) gives them, and
	/// reports ready. A new start of the store owns nothing.</summary>
	public static void Initialise(List<Unibill.ProductDefinition> products)
	{
		items.Clear();
		owned.Clear();
		Dictionary<string, string> prices = new Dictionary<string, string>();
		UnityEngine.TextAsset catalogue = UnityEngine.Resources.Load<UnityEngine.TextAsset>("ProductData");
		if (catalogue != null)
		{
			foreach (object entry in ((Dictionary<string, object>)catalogue.text.hashtableFromJson()["products"]).Values)
			{
				Dictionary<string, object> product = (Dictionary<string, object>)entry;
				if (product.ContainsKey("googleProductID") && product.ContainsKey("price"))
				{
					prices[(string)product["googleProductID"]] = (string)product["price"];
				}
			}
		}
		foreach (Unibill.ProductDefinition product in products)
		{
			if (product.Id != null)
			{
				items[product.Id] = new PurchasableItem(product.Id, product.Type);
				prices.TryGetValue(product.Id, out items[product.Id].localizedPriceString);
			}
		}
		if (onBillerReady != null)
		{
			onBillerReady(UnibillState.SUCCESS);
		}
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		PurchasableItem item = null;
		if (id != null)
		{
			items.TryGetValue(id, out item);
		}
		return item;
	}

	/// <summary>Nothing is paid: the purchase fails and nothing becomes owned.</summary>
	public static void initiatePurchase(string id, string developerPayload)
	{
		PurchasableItem item = GetPurchasableItemById(id) ?? new PurchasableItem(id, PurchaseType.NonConsumable);
		if (onPurchaseFailed != null)
		{
			onPurchaseFailed(item);
		}
	}

	/// <summary>There is nothing to restore: reports success with nothing restored.</summary>
	public static void restoreTransactions()
	{
		if (onTransactionsRestored != null)
		{
			onTransactionsRestored(true);
		}
	}

	public static PurchaseState GetPurchaseState(string id)
	{
		return id != null && owned.Contains(id) ? PurchaseState.Purchased : PurchaseState.NotPurchased;
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		return GetPurchaseState(item.Id) == PurchaseState.Purchased ? 1 : 0;
	}

	/// <summary>There is no content server: the download fails.</summary>
	public static void DownloadContent(string id, PurchasableItem item)
	{
		if (onDownloadFailedEvent != null)
		{
			onDownloadFailedEvent(id, "No downloadable content is available.");
		}
	}

	/// <summary>Nothing has been downloaded, so there is no content folder.</summary>
	public static string GetDownloadableContentPathFor(string id)
	{
		return null;
	}

	/// <summary>For tests only: marks the product owned, as if a purchase had gone through.</summary>
	public static void MarkOwnedForTest(string id)
	{
		owned.Add(id);
	}
}

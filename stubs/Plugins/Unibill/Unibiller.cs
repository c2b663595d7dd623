// Billing stand-in for Unibill: no store is reached and every purchase answers unpaid (onPurchaseFailed).
// Its catalogue is the app's shipped product list, the product ids of the IAP chart (CONTENT_BASE_URL's Dev/charts/IAP.csv),
// read on Initialise; no store gives prices. Only a test's own call to Unibiller.TestCompletePurchase makes a purchase succeed.
using System;
using System.Collections.Generic;
using System.IO;
using Unibill;

public class PurchasableItem
{
	public string Id { get; }
	public string LocalId { get; }
	public string localizedPriceString { get; }
	public decimal priceInLocalCurrency { get; }
	public string isoCurrencySymbol { get; }

	public PurchasableItem(string id, string localId, decimal price, string isoCurrencySymbol, string localizedPriceString)
	{
		Id = id; LocalId = localId; priceInLocalCurrency = price; this.isoCurrencySymbol = isoCurrencySymbol; this.localizedPriceString = localizedPriceString;
	}
}

public static class Unibiller
{
	static readonly List<PurchasableItem> items = new List<PurchasableItem>();

	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseRefunded;
	public static event Action<PurchasableItem> onPurchaseDeferred;
	public static event Action<bool> onTransactionsRestored;

	public static bool Initialised { get; private set; }
	public static PurchasableItem[] AllPurchasableItems => items.ToArray();

	/// <summary>
	/// Initialised turns true even when no chart file is found, and no event announces that the
	/// biller is ready.
	/// </summary>
	public static void Initialise()
	{
		Initialised = true;
		string url = Environment.GetEnvironmentVariable("CONTENT_BASE_URL");
		if (string.IsNullOrEmpty(url) || !Uri.TryCreate(new Uri(url.TrimEnd('/') + "/"), "Dev/charts/IAP.csv", out Uri csv) || !csv.IsFile || !File.Exists(csv.LocalPath)) return;
		string[] lines = File.ReadAllLines(csv.LocalPath), head = lines[0].Split(',');
		int name = Array.IndexOf(head, "DefName"), apple = Array.IndexOf(head, "AppleProductId"), google = Array.IndexOf(head, "GooglePlayProductId");
		for (int i = 1; i < lines.Length; i++)
		{
			string[] f = lines[i].Split(',');
			foreach (int c in new[] { apple, google })
				if (c >= 0 && c < f.Length && f[c].Length > 0 && !items.Exists(p => p.LocalId == f[c])) items.Add(new PurchasableItem(f[name], f[c], 0m, "", ""));
		}
	}
	/// <summary>
	/// Does nothing here, whereas Unibill clears its local record of transactions.
	/// </summary>
	public static void clearTransactions() { }
	/// <summary>
	/// Reports failure at once without asking any store, whereas Unibill raises this event when the
	/// platform store answers.
	/// </summary>
	public static void restoreTransactions() { onTransactionsRestored?.Invoke(false); }

	public static void initiatePurchase(PurchasableItem item)
	{
		PurchaseFailureReason reason = Initialised ? PurchaseFailureReason.BILLING_UNAVAILABLE : PurchaseFailureReason.BILLER_NOT_READY;
		onPurchaseFailed?.Invoke(new PurchaseFailedEvent(item, reason, "Billing is not available (stand-in store)"));
	}

	/// <summary>Test-only: puts an item in the store's catalogue.</summary>
	public static void TestAddItem(PurchasableItem item) { items.RemoveAll(p => p.LocalId == item.LocalId); items.Add(item); }

	/// <summary>Test-only: completes a purchase as if the store had charged for it.</summary>
	public static void TestCompletePurchase(PurchasableItem item, string receipt) { onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(item, receipt)); }
}

namespace Unibill
{
	public enum PurchaseFailureReason
	{
		BILLER_NOT_READY, BILLING_UNAVAILABLE, CANNOT_REPURCHASE_NON_CONSUMABLE, ITEM_UNAVAILABLE, PAYMENT_DECLINED, SIGNATURE_INVALID, USER_CANCELLED
	}

	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem { get; }
		public string Receipt { get; }
		public PurchaseEvent(PurchasableItem item, string receipt) { PurchasedItem = item; Receipt = receipt; }
	}

	public class PurchaseFailedEvent
	{
		public PurchasableItem PurchasedItem { get; }
		public PurchaseFailureReason Reason { get; }
		public string Message { get; }
		public PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason, string message) { PurchasedItem = item; Reason = reason; Message = message; }
	}
}

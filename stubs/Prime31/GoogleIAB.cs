// Stand-in for Prime31's Google in-app billing plug-in, GoogleIAB. There is no store here: billing
// answers unpaid. A purchase succeeds, and shows in the inventory until it is consumed, only where a
// test's own call to setTestPurchase has set one for that product; every other purchase fails.
// Results come at once through GoogleIABManager's events, as the plug-in's callbacks would.
using System.Collections.Generic;

public class GoogleIAB
{
	public const int BILLING_UNAVAILABLE = 3;

	static readonly List<GooglePurchase> purchases = new List<GooglePurchase>();

	public static void setTestPurchase(GooglePurchase purchase)
	{
		purchases.Add(purchase);
	}

	public static void init(string publicKey)
	{
		GoogleIABManager.raiseBillingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> owned = purchases.FindAll(p => System.Array.IndexOf(skus, p.productId) >= 0);
		GoogleIABManager.raiseQueryInventorySucceeded(owned, new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		GooglePurchase purchase = purchases.Find(p => p.productId == sku);
		if (purchase == null)
		{
			GoogleIABManager.raisePurchaseFailed("Billing unavailable", BILLING_UNAVAILABLE);
			return;
		}
		purchase.developerPayload = developerPayload;
		GoogleIABManager.raisePurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = purchases.Find(p => p.productId == sku);
		if (purchase == null)
		{
			GoogleIABManager.raiseConsumePurchaseFailed("Item not owned");
			return;
		}
		purchases.Remove(purchase);
		GoogleIABManager.raiseConsumePurchaseSucceeded(purchase);
	}
}

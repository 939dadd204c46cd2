// Stand-in for Prime31's Google in-app billing plug-in, GoogleIAB. There is no store here: billing
// answers unpaid: the inventory is empty, every purchase fails and nothing can be consumed, unless
// a test's own call sets Paid (then the store takes the payment and the product is consumed).
// Results come at once through GoogleIABManager's events, as the plug-in's callbacks would.
using System.Collections.Generic;

public class GoogleIAB
{
	public const int BILLING_UNAVAILABLE = 3;

	/// <summary> Set only by a test's own call: the store takes the payment. </summary>
	public static bool Paid;

	public static void init(string publicKey)
	{
		GoogleIABManager.raiseBillingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.raiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (Paid)
		{
			GoogleIABManager.raisePurchaseSucceeded(new GooglePurchase { productId = sku, developerPayload = developerPayload, originalJson = "{}", signature = string.Empty });
			return;
		}
		GoogleIABManager.raisePurchaseFailed("Billing unavailable", BILLING_UNAVAILABLE);
	}

	public static void consumeProduct(string sku)
	{
		if (Paid)
		{
			GoogleIABManager.raiseConsumePurchaseSucceeded(new GooglePurchase { productId = sku });
			return;
		}
		GoogleIABManager.raiseConsumePurchaseFailed("Item not owned");
	}
}

// Stand-in for Prime31's GoogleIABManager: the events through which the billing plug-in reports
// its results. GoogleIAB raises them.
using System;
using System.Collections.Generic;

public class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	/// <summary>
	/// No method here raises billingNotSupportedEvent, queryInventoryFailedEvent or
	/// purchaseCompleteAwaitingVerificationEvent, so handlers added to them never run in this stub.
	/// The plug-in's manager raises them from the native billing results.
	/// </summary>
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void raiseBillingSupported()
	{
		if (billingSupportedEvent != null)
		{
			billingSupportedEvent();
		}
	}

	internal static void raiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
		{
			queryInventorySucceededEvent(purchases, skus);
		}
	}

	internal static void raisePurchaseFailed(string error, int response)
	{
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent(error, response);
		}
	}

	internal static void raisePurchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null)
		{
			purchaseSucceededEvent(purchase);
		}
	}

	internal static void raiseConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (consumePurchaseSucceededEvent != null)
		{
			consumePurchaseSucceededEvent(purchase);
		}
	}

	internal static void raiseConsumePurchaseFailed(string error)
	{
		if (consumePurchaseFailedEvent != null)
		{
			consumePurchaseFailedEvent(error);
		}
	}
}

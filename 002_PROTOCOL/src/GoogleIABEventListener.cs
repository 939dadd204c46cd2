/*
 * While enabled, subscribes to the Google in-app billing manager's static events and forwards each
 * outcome to the billing base and the billing-server connector. Successful setup sets InitPass and
 * queries inventory for the billing base's item list. Owned purchases found there go to the server
 * as promo notifications or inventory requests, and a new purchase goes for verification. A
 * completed consume triggers BillingFinishEvent; failures are logged with codes 102, 103, 104 or
 * 601, and OnError gets the same code.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoogleIABEventListener : MonoBehaviour
{
	#region Event handling demo

	/// <summary>
	/// Handlers are added here and removed in OnDisable, so a disabled or destroyed listener stops
	/// receiving the static events and re-enabling does not add duplicates.
	/// </summary>
	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }


	void OnDisable()
	{
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

	void billingSupportedEvent()
	{
		NDebug.Log("빌링 - 초기화 완료 후 인벤토리 체크 시작");
        BillingManager.Instance.InitPass = true;
        // The results of this query arrive through queryInventorySucceededEvent or
        // queryInventoryFailedEvent.
        GoogleIAB.queryInventory(BillingManager.Instance.getBillingBase().getITEMLIST().ToArray());
    }

	void billingNotSupportedEvent(string error)
	{
		NDebug.Log("빌링 - 초기화 실패");
        BillingManager.Instance.getBillingBase().ToLOGDB("INIT ERROR", 103, error, true);
        BillingManager.Instance.getBillingBase().OnError(103, error);
    }

	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		NDebug.Log("빌링 - 인벤토리 처리 시작");

        // Purchases still listed in the inventory were not consumed. An empty list only logs, and
        // server requests go out only if BillingStartEvent returns true.
        if (purchases.Count > 0)
		{
            NDebug.Log("빌링 - 소모되지 않았음 확인 인벤토리 확인 시작");
            if (BillingManager.Instance.getBillingBase().BillingStartEvent() == true)
            {
                foreach (GooglePurchase purchase in purchases)
                {
                    // Element 4 of the dot-split product ID picks the path: for "a.b.c.d.promo" it
                    // is "promo". An ID with fewer than five parts throws
                    // IndexOutOfRangeException.
                    string[] _TIDTest = purchase.productId.Split('.');
                    if (_TIDTest[4].Equals("promo"))
                    {
                        BillingManager.Instance.getBillingBase().ConnectorBS();
                        // Promo purchases are sent without a developer payload, only the
                        // purchase's original JSON and signature.
                        ValtaNix.BillingServer.Connector.Instance.PROMO_NFY(BillingManager.Instance.getBillingBase().UserID, BillingManager.Instance.getBillingBase().UserSN, BillingManager.Instance.getBillingBase().GameServerID, BillingManager.Instance.GetStoreName(), purchase.productId, BillingManager.Instance.getBillingBase().findITEMINFO(purchase.productId).getITEMTYPE(), BillingManager.Instance.getBillingBase().findITEMINFO(purchase.productId).getVALUE(), purchase.originalJson, purchase.signature);
                    }
                    else
                    {
                        BillingManager.Instance.getBillingBase().ConnectorBS();
                        // The purchase's developerPayload goes in the argument position that
                        // BillingSample.testVerified fills with its otpkey.
                        ValtaNix.BillingServer.Connector.Instance.Invetory_REQ(BillingManager.Instance.getBillingBase().UserID, BillingManager.Instance.getBillingBase().UserSN, BillingManager.Instance.getBillingBase().GameServerID, purchase.developerPayload, BillingManager.Instance.GetStoreName(), purchase.productId, BillingManager.Instance.getBillingBase().findITEMINFO(purchase.productId).getITEMTYPE(), BillingManager.Instance.getBillingBase().findITEMINFO(purchase.productId).getVALUE(), purchase.originalJson, purchase.signature);
                    }
                }
            }
		}
		else
		{
			NDebug.Log("빌링 - 인벤토리 깨끗함");
		}
	}

	void queryInventoryFailedEvent(string error)
	{
		NDebug.Log("빌링 - 인벤토리 요청 실패");
        BillingManager.Instance.getBillingBase().ToLOGDB("INVENTORY ERROR", 104, error, true);
		BillingManager.Instance.getBillingBase().OnError(104, error);
    }

	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{

	}

	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		NDebug.Log("빌링 - 구입 성공 인증 시작");
        BillingManager.Instance.getBillingBase().ConnectorBS();
        // developerPayload again takes the otpkey position, and the store's original JSON and
        // signature are passed last, as received.
        ValtaNix.BillingServer.Connector.Instance.Verified_REQ(BillingManager.Instance.getBillingBase().UserID, BillingManager.Instance.getBillingBase().UserSN, BillingManager.Instance.getBillingBase().GameServerID,
            purchase.developerPayload, BillingManager.Instance.GetStoreName(),
            purchase.productId, BillingManager.Instance.getBillingBase().findITEMINFO(purchase.productId).getITEMTYPE(),BillingManager.Instance.getBillingBase().findITEMINFO(purchase.productId).getVALUE(),
            purchase.originalJson, purchase.signature);
    }

	void purchaseFailedEvent(string error, int errorint)
	{
		NDebug.Log("빌링 - 구입 실패");
        // The integer code is prefixed in parentheses, so errorint 7 with error "x" logs "(7) x",
        // while OnError receives only the string.
        BillingManager.Instance.getBillingBase().ToLOGDB("PURCHASE ERROR", 601, "(" + errorint + ") " + error , true);
        BillingManager.Instance.getBillingBase().OnError((long)(601), error);
    }

	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
        // The success log is written only when BillingFinishEvent returns true for this product
        // ID.
        if (BillingManager.Instance.getBillingBase().BillingFinishEvent(purchase.productId) == true)
        {
            BillingManager.Instance.getBillingBase().ToLOGDB(purchase.productId, 0, "Success Billing", true);
            NDebug.Log("빌링 - 소모 성공");
        }
    }

	void consumePurchaseFailedEvent(string error)
	{
        NDebug.Log("빌링 - 소모 실패");
        BillingManager.Instance.getBillingBase().ToLOGDB("CONSUME ERROR", 102, error, true);
        BillingManager.Instance.getBillingBase().OnError(102, error);
    }

    #endregion
}

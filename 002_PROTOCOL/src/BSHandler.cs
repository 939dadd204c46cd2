/*
 * Handles the billing server's replies by passing each one to the billing object from
 * BillingManager.Instance.getBillingBase() and to GoogleIAB. Each reply handler closes the billing
 * server connection with DisConnectorBS. Successful replies then drive the next store step:
 * initialize with the public key, buy with the OTP key, or consume a product. Server errors and
 * packet errors go through the billing object's OnError, which shows the message box and hides the
 * spinner.
 */
using UnityEngine;

public class BSHandler : ValtaNix.BillingServer.BillingServerHandler
{
	public override void OnTEST(ValtaNix.BillingServer.PROTOCOL.SU_TEST_ACK packet)
	{
		Debug.Log(packet.data);
	}
	
	public override void On_CB_GETPUBLICKEY_ACK(ValtaNix.BillingServer.PROTOCOL.CB_GETPUBLICKEY_ACK packet)
	{
        NDebug.Log("빌링 - 초기화 서버 수신");
		// The connection is closed before the item list is checked, so it is already shut on the
		// early-return error path too.
		BillingManager.Instance.getBillingBase().DisConnectorBS();
		
		// Starts as an empty array, so if NServerToItemList fails the length check below sends the
		// reply into the 301 error branch.
		string[] strItemList = new string[0];
		
		if(BillingManager.Instance.getBillingBase().NServerToItemList(packet.ItemList))
		{
			strItemList = BillingManager.Instance.getBillingBase().getITEMLIST().ToArray();
		}
		
		// With no items, the failure is logged and reported as code 301, and GoogleIAB.init is
		// skipped, so the store is never initialized.
		if(strItemList.Length == 0 || strItemList == null)
		{
			BillingManager.Instance.getBillingBase().ToLOGDB("Billing Init", 301, "Client ItemList Init Failed", true);
			BillingManager.Instance.getBillingBase().OnError(301, "아이템 리스트 초기화 실패");
			return;
		}
		
		GoogleIAB.init(packet.PublicKey);
	}
	
	public override void On_CB_GETOTPKEY_ACK(ValtaNix.BillingServer.PROTOCOL.CB_GETOTPKEY_ACK packet)
	{
		NDebug.Log("빌링 - OTP 발급 수신");
		BillingManager.Instance.getBillingBase().DisConnectorBS();
		
		// Passes the server-issued OTP key into the purchase together with the product ID.
		GoogleIAB.purchaseProduct(packet.ProductID, packet.OTPKEY);
	}
	
	public override void On_CB_ERROR_NFY(ValtaNix.BillingServer.PROTOCOL.CB_ERROR_NFY packet)
	{
		NDebug.Log("빌링 - 에러 수신");
		BillingManager.Instance.getBillingBase().OnError(packet.ErrorCode, packet.ErrorMsg);
		BillingManager.Instance.getBillingBase().DisConnectorBS();
	}
	
	public override void On_CB_CONSUME_NFY(ValtaNix.BillingServer.PROTOCOL.CB_CONSUME_NFY packet)
	{
		NDebug.Log("빌링 - 인벤토리 소모 수신");
		BillingManager.Instance.getBillingBase().DisConnectorBS();
		
		GoogleIAB.consumeProduct(packet.ProductID);
	}
	
	public override void Occur_PacketError(ValtaNix.BillingServer.PROTOCOL.PACKETERRORTYPE type)
	{
		base.Occur_PacketError(type);
		// Every packet error type maps to the fixed code 501, which Billing_Google.OnError groups
		// with 502 for its message.
		BillingManager.Instance.getBillingBase().OnError(501, "BIlling Server Sender Failed");
		BillingManager.Instance.getBillingBase().DisConnectorBS();
	}
	
	public override void Occur_SettingError(string msg)
	{
		// Shows the login worker's internet-state box instead of calling OnError, and leaves the
		// billing connection as it is.
		NrTSingleton<LoginStageWorker>.Instance.InternetStateMessageBox();
	}
}

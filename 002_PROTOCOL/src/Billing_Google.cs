/*
 * Implements Google billing on top of Billing_Base. A purchase runs between a loading spinner and
 * a 300-second timeout; a finished purchase is reported as an event, and error codes become
 * localized message boxes. The isTimeout flag ties these together: BillingStartEvent sets it and
 * schedules LoadingSpinTimeout. BillingFinishEvent and OnError clear it, so when the pending
 * Invoke fires it does nothing.
 */
using UnityEngine;

using PROTOCOL.COMMON;

public class Billing_Google : Billing_Base
{
	/// <summary>
	/// True only from BillingStartEvent until the purchase finishes or fails.
	/// </summary>
	bool isTimeout = false;
	
	public override bool BillingStartEvent()
	{
		bool isPlag = true;
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
		isTimeout = true;
		// The Invoke is never cancelled; the flag alone decides whether LoadingSpinTimeout acts.
		Invoke("LoadingSpinTimeout",300.0f);
		return isPlag;
	}
	
	public override bool BillingFinishEvent(string ItemID)
	{
		bool isPlag = true;
		isTimeout = false;
		Debug.Log(string.Format("BillingFinishEvent : {0}",ItemID));
		
		// The text after the last '.' is parsed as the amount, so "a.b.3300" gives 3300; a
		// non-numeric tail makes double.Parse throw before the spinner is hidden.
		string[] str = ItemID.Split(new char[]{'.'});
		
		double defaultMinimumTransactionAmountInUsd  = double.Parse(str[str.Length-1]);
		// The item info for the full ID gives the number used to look up BILLING_INFO; if that
		// lookup is null, no purchase event is sent, but the spinner is still hidden.
		int nBillingValue = BillingManager.Instance.getBillingBase().findITEMINFO(ItemID).getVALUE();
		BILLING_INFO info = NrTSingleton<BillingInfoManager>.Instance.GetInfo(nBillingValue);
		if(info != null)
		{
			string strTextGroup = TKString.NEWString(info.TITLE_TYPE);
			string strText = ValtaNix.NTextManager.Instance.GetText(strTextGroup, info.TITLE_IDX);
			// Reports the localized item title with currency "KRW" and the parsed amount.
			NrTSingleton<FiveRocksEventManager>.Instance.Purchased(strText, "KRW", defaultMinimumTransactionAmountInUsd);
		}
		
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
		return isPlag;
	}
	
	public override void OnError(long ErrorCode, string ErrorMsg)
	{
		// Unpauses the framework and clears the timeout flag, so a later LoadingSpinTimeout does
		// nothing.
		MainFramework._mainFrameWork.isPause = false;
		isTimeout = false;
		
		string strTitle = ValtaNix.NTextManager.Instance.GetText("Interface", 2103);
		string strMessage = string.Empty;
		
		// Codes 301–308 share one message, 501–502 another, and 601 a third; any other code gets
		// the default text that LoadingSpinTimeout also uses.
		switch(ErrorCode)
		{
		case 301:	
		case 302:	
		case 303:	
		case 304:	
		case 305:	
		case 306:	
		case 307:	
		case 308:	
			strMessage = ValtaNix.NTextManager.Instance.GetText("Interface", 2106);
			break;
		case 501:	
		case 502:  
			strMessage = ValtaNix.NTextManager.Instance.GetText("Interface", 2107);
			break;
		case 601:	
			strMessage = ValtaNix.NTextManager.Instance.GetText("Interface", 2109);
			break;
		default:	
			strMessage = ValtaNix.NTextManager.Instance.GetText("Interface", 2104);
			break;
		}
		
		NDebug.LogError("빌링 - 에러 [" + ErrorCode + "] - " + ErrorMsg);
		NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE3, null, null, strTitle, strMessage);
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
		
	}
	
	void LoadingSpinTimeout()
	{
		// Returns at once if the purchase has already finished or failed; otherwise it hides the
		// spinner and shows OnError's default title and message.
		if (!isTimeout)
			return;
		
		isTimeout = false;
		
		NDebug.LogError("");
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
		
		string strTitle = ValtaNix.NTextManager.Instance.GetText("Interface", 2103);
		string strMessage = ValtaNix.NTextManager.Instance.GetText("Interface", 2104);
		
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null,
		                                             strTitle, strMessage);
	}
}

/*
 * Waits for a server to be picked. The constructor logs a funnel step, clears the status text on
 * whichever dialog applies and refreshes the world list. The state then sits in SMS_WAITING until
 * its stored state becomes success, which leads to ConnectingServer, or failure, which returns to
 * InputWaiting.
 */
using ValtaNix;
using UnityEngine;

public class SelectServer : LoginActiveState
{
    public SelectServer ()
	{
		NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog ("SELECT_SERVER");

		bool bFirstLoading = NrTSingleton<LoginStageWorker>.Instance.GetFirstLoading ();

		GameObject gameObj = GameObject.Find ("@MainFrameWork");
		// GameObject.Find returns null when no @MainFrameWork object exists, and GetComponent
		// would then throw, so that object must be in the scene.
		MainFramework mainFW = gameObj.GetComponent<MainFramework> ();
		
		// The first load uses the first-loading dialog; later loads use the login panel.
		if (bFirstLoading) {
			LoadingNew_FirstDlg pDlg = UIFormManager.Instance.GetUIForm<LoadingNew_FirstDlg> ("Loadingnew_First2", "UI Root (2D)", TsLoadRequest.LoadType.Resources);
			pDlg.Set_Status_Text (null, true);
		} else {
			LoginDlg pDlg = UIFormManager.Instance.GetUIForm<LoginDlg> ("LoginPanel_New2", "UI Root (2D)", TsLoadRequest.LoadType.Resources);
			pDlg.Set_Status_Text (null, true);	
		}
		
		mainFW.UpdateWorldList ();
	}

	public override bool Execute (WelmeVel.Framework.ActiveState.IActiveStateContainer asc)
	{
		return base.Execute (asc);
	}

	public override bool SendMessageFun_None ()
	{
		if (false == base.SendMessageFun_None ()) {
			return false;
		}
		
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate (m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);
		
		return true;
	}

	public override bool SendMessageFun_Receive_Success ()
	{
		if (false == base.SendMessageFun_Receive_Success ()) {
			return false;
		}
		
		OwnerEnqueue (new ConnectingServer ());
		return false;
	}
	
	public override bool SendMessageFun_Receive_Failed ()
	{
		//returned the inputwaiting-state
		if (false == base.SendMessageFun_Receive_Failed ()) {
			return false;
		}
		
		OwnerEnqueue (new InputWaiting (ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_NONE));
		return false;
	}
}

/*
 * Returns the login screen to a waiting state. The constructor re-enables the login controls,
 * clears and saves the stored credentials, signs out of the social service and records which
 * platform to try. Each Execute pass then routes by the stored event type and try type to
 * Login_Teldetec, Login_Google or Login_Guest, or stays here while no platform is chosen.
 */
using ValtaNix;

public class InputWaiting : LoginActiveState
{
	public InputWaiting (ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType eType = ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_NONE)
	{
		// This work runs in the constructor, so it happens as soon as the state is created, before
		// it is enqueued or executed.
		LoginDlg pDlg = UIFormManager.Instance.GetUIForm<LoginDlg> ("LoginPanel_New2", "UI Root (2D)", TsLoadRequest.LoadType.Resources);
		if (pDlg != null) {
			pDlg.Set_Status_Text (null, true);
			pDlg.active_login_controls (true);
			pDlg.enable_login_controls (true);
		}
		
		NrTSingleton<LoginStageWorker>.Instance.SetAuthKey (string.Empty);
		NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW (string.Empty);
		NrTSingleton<LoginStageWorker>.Instance.SetUserSN (string.Empty);
		
		NrTSingleton<LoginStageWorker>.Instance.SetLoginTryType (eType);
		
		NrTSingleton<SocialServiceManager>.Instance.SignOut ();
		
		// Saving after clearing stores the emptied auth key and SN. AuthKeyValidCheck then finds
		// no key and routes back here instead of starting LoginProcess(true).
		NrTSingleton<LoginStageWorker>.Instance.SaveAuthKey ();
		NrTSingleton<LoginStageWorker>.Instance.SaveUserSN ();
		NrTSingleton<LoginStageWorker>.Instance.SetLoginStageEventType (LoginStageWorker.eLoginStageEventType.LSET_NONE);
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

		// An LSET_INIT_MEMBER event takes priority over the try type and always goes to
		// Login_Teldetec.
		switch (NrTSingleton<LoginStageWorker>.Instance.GetLoginStageEventType ()) {
		case LoginStageWorker.eLoginStageEventType.LSET_INIT_MEMBER:
			{
				OwnerEnqueue (new Login_Teldetec ());
			}
			return false;
		}

		// AUTH_PLATFORMTYPE_NONE returns true, so this state stays active and keeps waiting for user
		// input; every other type hands off to a login state and ends this one.
		switch (NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType ()) {
		case ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_NONE:
			return true;
		case ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_TELDETEC:
			{
				OwnerEnqueue (new Login_Teldetec ());
			}
			return false;
		case ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_GOOGLEPLAY:
			{
				// Passing false makes Login_Google continue to LoginProcess(false) on success
				// rather than to LoginInfo_Change.
				OwnerEnqueue (new Login_Google (false));
			}
			return false;
		case ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_GUEST:
			{
				OwnerEnqueue (new Login_Guest (false));
			}
			return false;
		}
		
		return false;	
	}
	
	public override bool SendMessageFun_Receive_Success ()
	{
		if (false == base.SendMessageFun_Receive_Success ()) {
			return false;
		}
		
		GlobalFunc.SetSystemMessage (ValtaNix.NTextManager.Instance.GetText ("Systemlogin", "10"));
		// Resetting to SMS_NONE while returning true makes the next Execute run
		// SendMessageFun_None again, so routing by try type starts over.
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate (m_strClassName, LoginStageWorker.eSendMessageState.SMS_NONE);
		return true;
	}
	
	public override bool SendMessageFun_Receive_Failed ()
	{
		if (false == base.SendMessageFun_Receive_Failed ()) {
			return false;
		}

		GlobalFunc.SetSystemMessage (NrTSingleton<LoginStageWorker>.Instance.GetAuthKey());
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate (m_strClassName, LoginStageWorker.eSendMessageState.SMS_NONE);
		return true;
	}
}

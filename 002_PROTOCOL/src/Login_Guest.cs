/*
 * Handles guest login. With m_bChange false it goes straight to LoginProcess(false) on the first
 * pass. With m_bChange true it first waits on the social service's Auth, and on success enqueues
 * LoginInfo_Change with the Google Play type. Failure returns to InputWaiting.
 */
using ValtaNix;

public class Login_Guest : LoginActiveState
{
	bool m_bChange;
	
	public Login_Guest ()
	{
		
	}
	
	public Login_Guest (bool bChange)
	{
		m_bChange = bChange;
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
		
		if (m_bChange) {
			NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate (m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);
			NrTSingleton<SocialServiceManager>.Instance.Auth ();

			return true;
		}
		
		OwnerEnqueue (new LoginProcess (false));
		return false;
	}
	
	public override bool SendMessageFun_Receive_Success ()
	{
		if (false == base.SendMessageFun_Receive_Success ()) {
			return false;
		}
		
		if (m_bChange) {
			OwnerEnqueue (new LoginInfo_Change (ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_GOOGLEPLAY));
		}
		
		// When m_bChange is false nothing is enqueued here, because that path already left from
		// SendMessageFun_None.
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

/*
 * Signs in through the social service. The first pass marks the state as waiting and calls Auth.
 * On success, m_bChange chooses between LoginInfo_Change for Google Play and LoginProcess(false).
 * Failure returns to InputWaiting.
 */
using ValtaNix;

public class Login_Google : LoginActiveState
{
	bool m_bChange;
	
	/// <summary>
	/// Leaves m_bChange at its default of false, the same as passing false.
	/// </summary>
	public Login_Google ()
	{
		
	}
	
	public Login_Google (bool bChange)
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
		
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate (m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);
		NrTSingleton<SocialServiceManager>.Instance.Auth ();
		
		return true;
	}
	
	public override bool SendMessageFun_Receive_Success ()
	{
		if (false == base.SendMessageFun_Receive_Success ()) {
			return false;
		}
		
		if (m_bChange) {
			OwnerEnqueue (new LoginInfo_Change (ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_GOOGLEPLAY));
		} else {
			OwnerEnqueue (new LoginProcess (false));
		}
		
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

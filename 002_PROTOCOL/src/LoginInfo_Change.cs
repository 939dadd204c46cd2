/*
 * Asks the auth server to change the stored account's login info to the given platform. On success
 * it records that platform as the try type and continues to LoginProcess(false). On failure it
 * shows a message and returns to InputWaiting.
 */
using ValtaNix;

//로그인 정보 변경
public class LoginInfo_Change : LoginActiveState
{
	ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType m_eAuthPlatformType;
	
	public LoginInfo_Change (ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType eType)
	{
		m_eAuthPlatformType = eType;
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
		// long.Parse throws if the stored user SN is empty or not numeric, so a valid SN must be
		// set before this state runs. InputWaiting clears the SN.
		ValtaNix.AuthServer.Connector.Instance.Member_LoginInfo_Change (long.Parse (NrTSingleton<LoginStageWorker>.Instance.GetUserSN ())
		                                                       										, NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID (), NrTSingleton<LoginStageWorker>.Instance.GetUserLoginPW (), (int)m_eAuthPlatformType);
		
		return true;
	}
	
	public override bool SendMessageFun_Receive_Success ()
	{
		if (false == base.SendMessageFun_Receive_Success ()) {
			return false;
		}
		
		// The try type is set before the LoginProcess object is constructed.
		NrTSingleton<LoginStageWorker>.Instance.SetLoginTryType (m_eAuthPlatformType);
		OwnerEnqueue (new LoginProcess (false));
		
		return false;
	}
	
	public override bool SendMessageFun_Receive_Failed ()
	{
		//returned the inputwaiting-state
		if (false == base.SendMessageFun_Receive_Failed ()) {
			return false;
		}
		
		GlobalFunc.SetSystemMessage ("LoginInfo Change Failed !!!!!");
		
		OwnerEnqueue (new InputWaiting (ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_NONE));
		
		return false;
	}
}

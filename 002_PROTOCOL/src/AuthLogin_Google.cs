/*
 * Runs a social-service sign-in. The first pass marks this state as waiting and calls Auth. A
 * success result then moves on to ServerInfo, and a failure returns to InputWaiting.
 */
using ValtaNix;
using UnityEngine;

public class AuthLogin_Google : LoginActiveState
{
	public AuthLogin_Google ()
	{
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
		
		// Setting SMS_WAITING before calling Auth sends later Execute calls to the base Waiting
		// handler, which keeps returning true until the stored state changes.
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate (m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);
		NrTSingleton<SocialServiceManager>.Instance.Auth ();
		
		return true;
	}
	
	public override bool SendMessageFun_Receive_Success ()
	{
		if (false == base.SendMessageFun_Receive_Success ()) {
			return false;
		}
		
		UnityEngine.Debug.Log("AuthLogin_Google Success");

		OwnerEnqueue (new ServerInfo ());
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

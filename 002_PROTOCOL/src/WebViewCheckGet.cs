/*
 * Starts the auth server connection. It works out which server-info sub-path applies to this
 * build, starts the connector with it, requests the web-view check and then waits. Success
 * continues to TermsAgreementCheck, and failure returns to InputWaiting.
 */
using ValtaNix;
using System;
using UnityEngine;

//대문 창 View 데이터 정보 받기
public class WebViewCheckGet : LoginActiveState
{
	public WebViewCheckGet ()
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

		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate (m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);

		NDebug.Log ("Instance.WebViewCheckGet : " + System.DateTime.Now.ToString ());

        NPatch.Util.IPAMode ipamode = NPatch.Util.IPAMode.NONE;
		
        // The IPA mode comes from the remote root and the bundle version. NONE clears the sub-URL,
        // LIVE and REVIEW each select their own sub-path, and any other value leaves the previous
        // sub-URL in place.
        ipamode = NPatch.Util.CheckIPAMode(DEFINE.PatchDefine.GetRemoteRoot(), NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleVersion);
		
        if (ipamode == NPatch.Util.IPAMode.NONE)
		{
			NrTSingleton<LoginStageWorker>.Instance.SetServerInfoFileSubURL (string.Empty);
		}
        else if (ipamode == NPatch.Util.IPAMode.LIVE)
		{
			NrTSingleton<LoginStageWorker>.Instance.SetServerInfoFileSubURL ("/ipa/live");
		}
        else if (ipamode == NPatch.Util.IPAMode.REVIEW)
		{
			NrTSingleton<LoginStageWorker>.Instance.SetServerInfoFileSubURL ("/ipa/review");
		}
		
		// Start reads the sub-URL set just above, so that step must come first. For example, in
		// LIVE mode the remote address becomes the remote root followed by /ipa/live.
		ValtaNix.AuthServer.Connector.Start ("AuthServer", "Auth", new AuthHandler (), DEFINE.PatchDefine.GetLocalRoot (), DEFINE.PatchDefine.GetRemoteRoot () + NrTSingleton<LoginStageWorker>.Instance.GetServerInfoFileSubURL (), true);
		NrTSingleton<LoginStageWorker>.Instance.SetAuthEndCheck (false);
		ValtaNix.AuthServer.Connector.Instance.WebViewCheckGet ();

		return true;
	}
	
	public override bool SendMessageFun_Receive_Success ()
	{
		if (false == base.SendMessageFun_Receive_Success ()) {
			return false;
		}
		
		OwnerEnqueue (new TermsAgreementCheck ());
		return false;
	}
	
	public override bool SendMessageFun_Receive_Failed ()
	{
		if (false == base.SendMessageFun_Receive_Failed ()) {
			return false;
		}
		
		OwnerEnqueue (new InputWaiting (ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_NONE));
		return false;
	}
}

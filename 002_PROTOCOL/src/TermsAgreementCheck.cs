/*
 * Checks the terms agreement. When it is missing, it shows the terms controls on the login panel
 * and waits until its stored state becomes success. Once accepted, or if already accepted, it
 * moves on to ServicesAgreementCheck.
 */
using ValtaNix;
using UnityEngine;

//이용약관 확인
public class TermsAgreementCheck : LoginActiveState
{
	public TermsAgreementCheck ()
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
		
		if (!NrTSingleton<LoginStageWorker>.Instance.checkTermsAgreement ()) {
			
			// The controls are shown only if the login panel is found, but the state waits either
			// way.
			LoginDlg pDlg = UIFormManager.Instance.GetUIForm<LoginDlg> ("LoginPanel_New2", "UI Root (2D)", TsLoadRequest.LoadType.Resources);
			if (pDlg != null)
			{
				pDlg.active_terms_agreement_controls (true);
			}
			NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate (m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);
		} else {
			OwnerEnqueue (new ServicesAgreementCheck ());
			return false;
		}
		
		return true;
	}

	public override bool SendMessageFun_Receive_Success ()
	{
		if (false == base.SendMessageFun_Receive_Success ()) {
			return false;
		}
		
		OwnerEnqueue (new ServicesAgreementCheck ());
		return false;
	}
}

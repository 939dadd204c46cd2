/*
 * Makes sure the service agreement has been accepted. If it has not, it shows a message box that
 * cannot be closed and waits. The OK handler reports the device's Android ID, records the
 * agreement and marks this state as succeeded, so the next Execute moves on to AuthKeyValidCheck.
 * If the agreement was already accepted, it goes there at once.
 */
using ValtaNix;
using System;
using UnityEngine;

//게임이용약관 확인
public class ServicesAgreementCheck : LoginActiveState
{
	public ServicesAgreementCheck ()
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
		
		if (!NrTSingleton<LoginStageWorker>.Instance.checkServicesAgreement ()) {
			
            var messageContent = ValtaNix.NTextManager.Instance.GetText("systemlogin", "120");
			var buttonOk = ValtaNix.NTextManager.Instance.GetText("systemlogin", "121");

			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2_NO_CLOSE, OnClickServicesAgreementOk, null, buttonOk, messageContent, null);
			NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING);

		} else {

			OwnerEnqueue(new AuthKeyValidCheck());
			return false;
		}
		
		return true;
	}


	void OnClickServicesAgreementOk(string userdata)
	{
		string device_id = string.Empty;

		#region ANDROID ID
		// 기기의 Android ID 값을 가져옴.
		device_id = NrTSingleton<NrUtilManager>.Instance.getNrUtil().getAndID();
		#endregion
		
		ValtaNix.AuthServer.Connector.Instance.Push_Terms_Set (device_id);
		
		NrTSingleton<LoginStageWorker>.Instance.setServicesAgreement();

        // This literal key must match m_strClassName, the type name of this class, or Execute
        // would never see the success.
        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("ServicesAgreementCheck", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
		
	}

	/// <summary>
	/// No failure handler is overridden, so a failed state keeps getting true from the base
	/// handler.
	/// </summary>
	public override bool SendMessageFun_Receive_Success ()
	{
		if (false == base.SendMessageFun_Receive_Success ()) {
			return false;
		}

		OwnerEnqueue (new AuthKeyValidCheck ());
		return false;
	}
}

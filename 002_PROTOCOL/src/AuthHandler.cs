using UnityEngine;
using ValtaNix;
using ValtaNix.AuthServer;
using ValtaNix.AuthServer.PROTOCOL;

/// <summary>
/// The game's side of the auth server: each reply stores what it carries in LoginStageWorker,
/// CUser and MainFramework, then marks the login state that waits for it (keyed by its class
/// name) as received, successfully or not.
/// </summary>
public class AuthHandler : AuthServerHandler
{
	private static void SetReceived(string strState, bool bSuccess)
	{
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate(strState, bSuccess ? LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS : LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED);
	}

	public override void OnWebViewCheckGet(SU_Board_PGList_ACK packet)
	{
		MainFramework._mainFrameWork.IsNoticeList = packet.notice;
		MainFramework._mainFrameWork.IsBanner = packet.eventNews;
		SetReceived("WebViewCheckGet", packet.result);
	}

	/// <summary>
	/// A refused login comes with userSN 0; its authkey field then holds the server's reason,
	/// which LoginProcess shows.
	/// </summary>
	public override void OnLogin(SU_LOGIN_ACK packet)
	{
		LoginStageWorker worker = NrTSingleton<LoginStageWorker>.Instance;
		worker.SetAuthKey(packet.authkey);
		if (packet.userSN <= 0)
		{
			SetReceived("LoginProcess", false);
			return;
		}
		worker.SetUserSN(packet.userSN.ToString());
		worker.SetNeedClientPatch(packet.needClientPatch);
		worker.SetRecentConnectWorldID(packet.lastConnectWorldID);
		NrTSingleton<CUser>.Instance.MasterLevel = packet.masterlevel;
		SetReceived("LoginProcess", true);
	}

	/// <summary>
	/// The world and server lists arrive as NDataReader text; ConnectingServer and SelectServer
	/// read them from MainFramework.
	/// </summary>
	public override void OnServerInfo(SU_SERVERINFO_ACK packet)
	{
		NDataReader worldReader = new NDataReader();
		NDataReader serverReader = new NDataReader();
		worldReader.LoadFrom(packet.worldList);
		serverReader.LoadFrom(packet.serverList);
		MainFramework._mainFrameWork.worldSection = worldReader.GetFirstSection();
		MainFramework._mainFrameWork.serverSection = serverReader.GetFirstSection();
		SetReceived("ServerInfo", packet.serverListCount > 0);
	}

	/// <summary>
	/// The web pages' one-time key: ClientLogic opens the page it was asked for with it (a refused
	/// key, empty, opens none).
	/// </summary>
	public override void OnOTP_AuthKey(SU_OTP_Auth_Set_ACK packet)
	{
		NrTSingleton<ClientLogic>.Instance.SetOTPAuthKey(packet.result ? packet.OTPKey : string.Empty);
	}

	public override void OnOTP_RegionSchool(SU_OTP_Region_School_Set_ACK packet)
	{
		NrTSingleton<ClientLogic>.Instance.SetOTPAuthKey(packet.result ? packet.OTPKey : string.Empty);
	}

	/// <summary>
	/// The server's result code: 0 when the account took the new id and password, another code
	/// (an id already taken) refuses it.
	/// </summary>
	public override void OnMember_LoginInfo_Change(SU_Member_Login_info_Change_ACK packet)
	{
		Debug.Log("LoginInfo_Change result " + packet.result);
		SetReceived("LoginInfo_Change", packet.result == 0);
	}

	public override void OnPushTokenSet(SU_PushToken_Set_ACK packet)
	{
		Debug.Log("Push token set " + packet.pushToken);
	}

	public override void Occur_PacketError(PACKETERRORTYPE type)
	{
		NrTSingleton<LoginStageWorker>.Instance.InternetStateMessageBox(type);
	}
}

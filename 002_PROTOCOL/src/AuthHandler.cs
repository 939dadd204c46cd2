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

	public override void Occur_PacketError(PACKETERRORTYPE type)
	{
		NrTSingleton<LoginStageWorker>.Instance.InternetStateMessageBox(type);
	}
}

using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

namespace PROTOCOL
{
	/// <summary>
	/// One send call for each request packet that the dialogs hand over whole; each goes out on
	/// SendPacket under its packet id.
	/// </summary>
	public static class PacketSender
	{
		public static void SendNicknameSetReq(GS_NICKNAME_SET_REQ req)
		{
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_NICKNAME_SET_REQ, req);
		}

		public static void SendPvpInviteReq(GS_PVP_INVITE_REQ req)
		{
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_INVITE_REQ, req);
		}

		public static void SendPVPEnterBattleReq(GS_PVP_ENTERROOM_REQ req)
		{
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_ENTERROOM_REQ, req);
		}

		public static void SendMoveScenePosReq(GS_MOVE_SCENE_POS_NFY req)
		{
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MOVE_SCENE_POS_NFY, req);
		}
	}
}

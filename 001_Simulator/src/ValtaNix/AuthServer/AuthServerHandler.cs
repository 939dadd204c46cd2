namespace ValtaNix.AuthServer
{
	/// <summary>
	/// Receives the auth server's replies from the Connector's Receiver. A reply the game does not
	/// override is dropped.
	/// </summary>
	public abstract class AuthServerHandler
	{
		public virtual void OnWebViewCheckGet(PROTOCOL.SU_Board_PGList_ACK packet)
		{
		}

		public virtual void OnLogin(PROTOCOL.SU_LOGIN_ACK packet)
		{
		}

		public virtual void OnServerInfo(PROTOCOL.SU_SERVERINFO_ACK packet)
		{
		}

		public virtual void OnOTP_AuthKey(PROTOCOL.SU_OTP_Auth_Set_ACK packet)
		{
		}

		public virtual void OnPushTokenSet(PROTOCOL.SU_PushToken_Set_ACK packet)
		{
		}

		public virtual void OnOTP_RegionSchool(PROTOCOL.SU_OTP_Region_School_Set_ACK packet)
		{
		}

		public virtual void OnMember_LoginInfo_Change(PROTOCOL.SU_Member_Login_info_Change_ACK packet)
		{
		}

		public virtual void OnGetExtraData(PROTOCOL.SU_EXTRA_DATA_ACK packet)
		{
		}

		public virtual void Occur_PacketError(PROTOCOL.PACKETERRORTYPE type)
		{
		}
	}
}

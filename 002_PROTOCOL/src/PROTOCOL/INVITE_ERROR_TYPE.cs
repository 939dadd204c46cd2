namespace PROTOCOL
{
	/// <summary>
	/// The InviteFlag of GS_PVP_INVITE_ACK: 0 when the invitation went out, SEND_USER_SELF when
	/// the player invited himself.
	/// </summary>
	public enum INVITE_ERROR_TYPE
	{
		SEND_USER_SELF = 1,
	}
}

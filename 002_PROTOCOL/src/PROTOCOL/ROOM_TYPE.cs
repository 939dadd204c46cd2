namespace PROTOCOL
{
	/// <summary>
	/// The byRoomType of a PvP room: NEW for the room the client rebuilds from a random or guild
	/// match, CUSTOM for a room a player makes (UIEventPvp and PVP_MakeRoomDlg send 1).
	/// </summary>
	public enum ROOM_TYPE
	{
		NEW = 0,
		CUSTOM = 1,
	}
}

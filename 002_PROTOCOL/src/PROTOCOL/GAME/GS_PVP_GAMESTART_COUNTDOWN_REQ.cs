/*
 * Pairs a chief UID with a room ID, the same two fields as GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GAMESTART_COUNTDOWN_REQ
	{
		public long i64ChiefUID;
		public int i32RoomID;
	}
}

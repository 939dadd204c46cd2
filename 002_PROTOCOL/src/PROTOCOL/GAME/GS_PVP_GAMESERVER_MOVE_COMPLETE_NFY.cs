/*
 * Pairs a long chief UID with an int room ID.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY
	{
		public long i64ChiefUID;
		public int i32RoomID;
	}
}

/*
 * Pairs a room ID with a result hash key held as int, while GS_PVP_PLUNDER_RESULT_SET_REQ sends
 * its key as long.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_PLUNDER_RESULT_HASHKEY_NFY
	{
		public int i32RoomID;
		public int i32ResultHaskKey;
	}
}

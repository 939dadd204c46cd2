/*
 * Pairs a room ID with a command index, both int.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GM_COMMAND_REQ
	{
		public int i32RoomID;
		public int CommandIDX;
	}
}

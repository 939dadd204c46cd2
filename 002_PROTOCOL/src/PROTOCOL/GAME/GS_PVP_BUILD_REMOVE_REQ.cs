/*
 * A room ID, an int build ID, a byte type and a client frame.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_BUILD_REMOVE_REQ
	{
		public int i32RoomID;
		public int i32BuildID;
		public byte Type;
		public int i32SoloClientFrame;
	}
}

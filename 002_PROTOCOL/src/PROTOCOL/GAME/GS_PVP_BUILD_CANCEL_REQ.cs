/*
 * A byte type, a room ID, a long build ID, a tech kind and a client frame.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_BUILD_CANCEL_REQ
	{
		public byte Type;
		public int i32RoomID;
		public long i64BuildID;
		public int i32TechKind;
		public int i32SoloClientFrame;
	}
}

/*
 * A room ID, a long index, a client frame, a build kind and level, and short X and Y positions.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_BUILD_REQ
	{
		public int i32RoomID;
		public long i64IDX;
		public int i32SoloClientFrame;
		public int i32BuildKind;
		public int i32BuildLevel;
		public short i16PosX;
		public short i16PosY;
	}
}

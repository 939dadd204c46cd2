/*
 * A build kind, a server frame, short X and Y positions, and an owner UID.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_BUILD_NFY
	{
		public int i32BuildKind;
		public int i32SrvFrame;
		public short i16PosX;
		public short i16PosY;
		public long i64OwnerUID;
	}
}

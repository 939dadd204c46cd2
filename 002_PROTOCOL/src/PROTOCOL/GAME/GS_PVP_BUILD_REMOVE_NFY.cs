/*
 * A server frame, a byte type and an int build ID.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_BUILD_REMOVE_NFY
	{
		public int i32SrvFrame;
		public byte Type;
		public int i32BuildID;
	}
}

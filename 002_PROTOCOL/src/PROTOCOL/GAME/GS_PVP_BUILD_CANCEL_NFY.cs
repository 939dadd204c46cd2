/*
 * A byte type, a server frame, a tech kind and a long build ID.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_BUILD_CANCEL_NFY
	{
		public byte Type;
		public int i32SrvFrame;
		public int i32TechKind;
		public long i64BuildID;
	}
}

/*
 * Holds a server frame, a float ping position, a type and a long UID.
 */
namespace PROTOCOL.GAME
{
	public class GS_USE_SMART_PING_ACK
	{
		public int SrvFrame;
		public float fPingPosX;
		public float fPingPosY;
		public int i32Type;
		public long i64UID;
	}
}

/*
 * Holds a solo client frame, a UID, a type and a float ping position.
 */
namespace PROTOCOL.GAME
{
	public class GS_USE_SMART_PING_REQ
	{
		public int i32SoloClientFrame;
		public long i64UID;
		public int i32Type;
		public float fPingPosX;
		public float fPingPosY;
	}
}

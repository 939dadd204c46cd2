/*
 * Type byte, build ID, value, unit count, client frame and host ID.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_UNIT_CREATE_REQ
	{
		public byte Type;
		public long i64BuildID;
		public int i32Value;
		public int i32UnitCnt;
		public int i32SoloClientFrame;
		public long i64HostID;
	}
}

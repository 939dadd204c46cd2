/*
 * Type byte, server frame, unit count and kind, plus long build and host IDs.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_UNIT_CREATE_NFY
	{
		public byte Type;
		public int i32SrvFrame;
		public int i32UnitCnt;
		public int i32UnitKind;
		public long i64BuildID;
		public long i64HostID;
	}
}

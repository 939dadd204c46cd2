/*
 * Declares the same three fields, in the same order, as GS_PVP_CPUMODE_ACK.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_CPUMODE_REQ
	{
		public int i32SrvFrame;
		public long i64OwnerUID;
		public bool iscpumode;
	}
}

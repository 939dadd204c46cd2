using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_TRAP_RECHARGE_REQ
	{
		[Length(10)]
		public long[] buildid = new long[10];
		public int cash_use;
	}
}

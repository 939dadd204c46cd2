/*
 * Holds a long buildid array preallocated at 30 to match Length(30), and the cash used.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_TRAP_RECHARGE_REQ
	{
		[Length(30)]
		public long[] buildid = new long[30];
		public int cash_use;
	}
}

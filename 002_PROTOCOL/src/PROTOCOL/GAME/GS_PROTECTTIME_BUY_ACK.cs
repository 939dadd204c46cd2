/*
 * A result, a long protecttime_new and the current cash.
 */
namespace PROTOCOL.GAME
{
	public class GS_PROTECTTIME_BUY_ACK
	{
		public int Result;
		public long protecttime_new;
		public int cash_cur;
	}
}

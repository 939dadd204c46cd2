/*
 * Two ints, protecttime_day and cash_use, both zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PROTECTTIME_BUY_REQ
	{
		public int protecttime_day;
		public int cash_use;
	}
}

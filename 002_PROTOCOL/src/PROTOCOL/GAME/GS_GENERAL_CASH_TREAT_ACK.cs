/*
 * Returns result, kind and current cash and gold values.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_CASH_TREAT_ACK
	{
		public int Result;
		public int kind;
		public int cash_cur;
		public int gold_cur;
	}
}

/*
 * Returns current cash and the history totals for cash and money.
 */
namespace PROTOCOL.GAME
{
	public class GS_CASH_BUY_SET_ACK
	{
		public int CurCash;
		public int HistoryTotalCash;
		public int HistoryTotalMoney;
	}
}

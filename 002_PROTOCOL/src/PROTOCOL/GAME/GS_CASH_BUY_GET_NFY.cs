/*
 * Holds two history totals, one for cash and one for money.
 */
namespace PROTOCOL.GAME
{
	public class GS_CASH_BUY_GET_NFY
	{
		public int HistoryBuyTotalCash;
		public int HistoryBuyTotalMoney;
	}
}

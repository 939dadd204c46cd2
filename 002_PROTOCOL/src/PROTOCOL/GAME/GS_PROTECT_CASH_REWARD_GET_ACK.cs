/*
 * A result, the received, current and added cash, and a long total connect time.
 */
namespace PROTOCOL.GAME
{
	public class GS_PROTECT_CASH_REWARD_GET_ACK
	{
		public int Result;
		public int ReceivedCash;
		public long TotalConnectTime;
		public int Cash;
		public int CashAdd;
	}
}

namespace PROTOCOL.GAME
{
	public class GS_PROTECT_CASH_REWARD_GET_ACK
	{
		public int Result;
		public int ReceivedCash;
		public int TotalConnectTime;
		public int Cash;
		public int CashAdd;
	}
}

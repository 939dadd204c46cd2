/*
 * A long TotalConnectTime and an int ReceivedCash.
 */
namespace PROTOCOL.GAME
{
	public class GS_PROTECT_CASH_REWARD_INFO_RESET_NFY
	{
		public long TotalConnectTime;
		public int ReceivedCash;
	}
}

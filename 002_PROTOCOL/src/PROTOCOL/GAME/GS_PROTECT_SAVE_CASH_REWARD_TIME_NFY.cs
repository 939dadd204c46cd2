/*
 * An int Result and a long TotalConnectTime.
 */
namespace PROTOCOL.GAME
{
	public class GS_PROTECT_SAVE_CASH_REWARD_TIME_NFY
	{
		public int Result;
		public long TotalConnectTime;
	}
}

/*
 * Returns result, finish time, reward count and date, conquest state, gold and disposable unit
 * count.
 */
namespace PROTOCOL.GAME
{
	public class GS_CONQUEST_REWARD_ACK
	{
		public int result;
		public long finishTime;
		public int rewardCnt;
		public long rewardDate;
		public GameDef.eCONQUEST_STATE state;
		public int gold;
		public int disposableUnitCnt;
	}
}

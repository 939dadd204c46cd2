namespace PROTOCOL.GAME
{
	public class GS_CONQUEST_REWARD_ACK
	{
		public int result;
		public int finishTime;
		public int rewardCnt;
		public int rewardDate;
		public GameDef.eCONQUEST_STATE state;
		public int gold;
		public int disposableUnitCnt;
	}
}

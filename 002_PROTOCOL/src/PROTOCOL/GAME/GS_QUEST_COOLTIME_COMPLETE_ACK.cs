namespace PROTOCOL.GAME
{
	public class GS_QUEST_COOLTIME_COMPLETE_ACK
	{
		public int Result;
		public int Cash_Cur;
		public int SiegeCompleteTime;
		public int PvpCompleteTime;
	}
}

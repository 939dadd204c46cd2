namespace PROTOCOL.GAME
{
	public class GS_QUEST_BUILD_POS_INFO_ACK
	{
		public int Result;
		public int MapUniq;
		public int BuildCnt;
	}
}

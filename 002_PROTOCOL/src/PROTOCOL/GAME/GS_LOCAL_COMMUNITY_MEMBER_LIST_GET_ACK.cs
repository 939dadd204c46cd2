/*
 * Two int counts, MaxCnt and Cnt, both zero by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_MEMBER_LIST_GET_ACK
	{
		public int MaxCnt;
		public int Cnt;
	}
}

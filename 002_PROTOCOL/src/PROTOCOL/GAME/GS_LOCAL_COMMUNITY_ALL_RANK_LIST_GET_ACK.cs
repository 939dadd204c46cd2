/*
 * Two int counts, MaxCnt and Cnt, with no array fields alongside them.
 */
namespace PROTOCOL.GAME
{
	public class GS_LOCAL_COMMUNITY_ALL_RANK_LIST_GET_ACK
	{
		public int MaxCnt;
		public int Cnt;
	}
}

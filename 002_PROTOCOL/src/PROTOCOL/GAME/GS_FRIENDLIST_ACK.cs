/*
 * Returns recommend and friend counts with a type, all ints.
 */
namespace PROTOCOL.GAME
{
	public class GS_FRIENDLIST_ACK
	{
		public int RecommendCnt;
		public int FriendCnt;
		public int Type;
	}
}

/*
 * Four ints: targetID, unreadNewsNum, num and totalNum.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_NEWS_GET_ACK
	{
		public int targetID;
		public int unreadNewsNum;
		public int num;
		public int totalNum;
	}
}

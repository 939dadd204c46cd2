/*
 * A result, the current gold and cash, and a rewardItem allocated on construction.
 */
using PROTOCOL.COMMON;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_NEWS_DEL_ACK
	{
		public int result;
		public int cur_gold;
		public int cur_cash;
		public ITEM_INFO rewardItem = new ITEM_INFO();
	}
}

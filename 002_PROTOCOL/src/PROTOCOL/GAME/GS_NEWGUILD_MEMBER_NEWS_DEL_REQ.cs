/*
 * A news ID, gold and cash rewards, a reward_Item allocated on construction, and two old_reward
 * int values.
 */
using PROTOCOL.COMMON;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_NEWS_DEL_REQ
	{
		public long newsID;
		public int reward_gold;
		public int reward_cash;
		public ITEM_INFO reward_Item = new ITEM_INFO();
		public int old_reward_baseTime;
		public int old_reward_count;
	}
}

namespace PROTOCOL.GAME
{
	/// <summary>
	/// The guild's unclaimed member news and the daily reward state; num
	/// NEWGUILD_MEMBER_NEWS_LIST_INFO follow it.
	/// </summary>
	public class GS_NEWGUILD_NEWS_LIST_GET_ACK
	{
		public int reward_baseTime;
		public int reward_count;
		public int reward_max;
		public int num;
	}
}

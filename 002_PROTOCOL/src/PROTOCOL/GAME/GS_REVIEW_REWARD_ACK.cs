/*
 * A reward flag and a total cash amount, both int.
 */
namespace PROTOCOL.GAME
{
	public class GS_REVIEW_REWARD_ACK
	{
		public int IsGetReward;
		public int TotalCash;
	}
}

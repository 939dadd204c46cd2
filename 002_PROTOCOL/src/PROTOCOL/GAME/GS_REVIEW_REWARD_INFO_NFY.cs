/*
 * Carries only the IsGetReward int, with no other payload.
 */
namespace PROTOCOL.GAME
{
	public class GS_REVIEW_REWARD_INFO_NFY
	{
		public int IsGetReward;
	}
}

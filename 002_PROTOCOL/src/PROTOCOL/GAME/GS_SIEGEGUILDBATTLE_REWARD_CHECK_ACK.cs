/*
 * Carries only an int reward value, with no other payload.
 */
namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_REWARD_CHECK_ACK
	{
		public int i32Reward;
	}
}

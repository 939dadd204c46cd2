/*
 * Two ints, TotalRice and TotalTree, both zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_REWARD_SET_ACK
	{
		public int TotalRice;
		public int TotalTree;
	}
}

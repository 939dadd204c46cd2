/*
 * Carries only i32TotalCount, a single int count.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_MAP_REWARD_LIST_GET_NFY
	{
		public int i32TotalCount;
	}
}

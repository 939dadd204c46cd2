/*
 * Holds one int, RewardCount, and no other state.
 */
namespace PROTOCOL.GAME
{
	public class GS_ATTENDANCE_GET_NFY
	{
		public int RewardCount;
	}
}

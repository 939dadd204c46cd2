/*
 * Holds a single bool telling whether the reward is complete.
 */
namespace PROTOCOL.GAME
{
	public class GS_DAY_ATTENDANCE_GET_NFY
	{
		public bool IsRewardComplete;
	}
}

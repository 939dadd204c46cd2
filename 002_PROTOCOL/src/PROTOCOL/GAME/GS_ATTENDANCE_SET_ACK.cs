/*
 * Returns only a reward_count int, with no result code field.
 */
namespace PROTOCOL.GAME
{
	public class GS_ATTENDANCE_SET_ACK
	{
		public int reward_count;
	}
}

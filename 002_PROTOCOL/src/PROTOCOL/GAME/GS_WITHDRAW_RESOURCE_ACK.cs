/*
 * Holds a result, current rice and current deposit; Result.SUCCESS, the only member, is 0.
 */
namespace PROTOCOL.GAME
{
	public class GS_WITHDRAW_RESOURCE_ACK
	{
		public int result;
		public int rice_cur;
		public int deposit_cur;
		public enum Result
		{
			SUCCESS,
		}
	}
}

/*
 * Holds result and actionFlag; Result.SUCCESS, the only member, is 0.
 */
namespace PROTOCOL.GAME
{
	public class GS_USER_ACTION_FLAG_SET_ACK
	{
		public int result;
		public int actionFlag;
		public enum Result
		{
			SUCCESS,
		}
	}
}

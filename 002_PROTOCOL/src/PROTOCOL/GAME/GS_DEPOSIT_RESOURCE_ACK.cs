/*
 * Returns result, current rice and deposit, an int building ID and a long time; SUCCESS equals 0.
 */
namespace PROTOCOL.GAME
{
	public class GS_DEPOSIT_RESOURCE_ACK
	{
		public int result;
		public int rice_cur;
		public int deposit_cur;
		public int buildid;
		public long time_cur;
		public enum Result
		{
			SUCCESS,
		}
	}
}

/*
 * Holds result, buildid and time_cur; SUCCESS is Result's only member, so it equals 0.
 */
namespace PROTOCOL.GAME
{
	public class GS_START_MILL_ACK
	{
		public int result;
		public int buildid;
		public int time_cur;
		public enum Result
		{
			SUCCESS,
		}
	}
}

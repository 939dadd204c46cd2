/*
 * Returns result and mode; the nested enum's SUCCESS equals 0.
 */
namespace PROTOCOL.GAME
{
	public class GS_AUTO_MAKE_UNIT_MODE_SET_ACK
	{
		public int result;
		public int mode;
		public enum Result
		{
			SUCCESS,
		}
	}
}

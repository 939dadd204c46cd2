/*
 * Returns only an int result and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_GM_PUSH_SET_ACK
	{
		public int result;
	}
}

/*
 * Carries only an int count, Cnt, with no entries alongside.
 */
namespace PROTOCOL.GAME
{
	public class GS_QUICKMAKE_ACK
	{
		public int Cnt;
	}
}

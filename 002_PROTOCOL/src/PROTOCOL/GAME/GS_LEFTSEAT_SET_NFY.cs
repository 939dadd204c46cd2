/*
 * Isleftseat is held as an int rather than a bool and defaults to zero.
 */
namespace PROTOCOL.GAME
{
	public class GS_LEFTSEAT_SET_NFY
	{
		public int Isleftseat;
	}
}

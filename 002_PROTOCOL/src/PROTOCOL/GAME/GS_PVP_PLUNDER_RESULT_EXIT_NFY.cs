/*
 * Carries only a nickname, held as a Length(21) char array.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_PLUNDER_RESULT_EXIT_NFY
	{
		[Length(21)]
		public char[] NickName;
	}
}

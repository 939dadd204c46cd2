/*
 * Carries only PW, a Length(21) char array, like GS_QUICKMAKECASH_REQ.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_QUICKMAKE_REQ
	{
		[Length(21)]
		public char[] PW;
	}
}

/*
 * Carries only PW, a Length(21) char array.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_QUICKMAKECASH_REQ
	{
		[Length(21)]
		public char[] PW;
	}
}

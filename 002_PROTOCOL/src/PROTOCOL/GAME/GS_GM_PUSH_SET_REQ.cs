/*
 * Carries one msg char array of declared length 201.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_GM_PUSH_SET_REQ
	{
		[Length(201)]
		public char[] msg;
	}
}

/*
 * An Authkey char array declared Length(65) and a short i16SSNID.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PATCH_START_NFY
	{
		[Length(65)]
		public char[] Authkey;
		public short i16SSNID;
	}
}

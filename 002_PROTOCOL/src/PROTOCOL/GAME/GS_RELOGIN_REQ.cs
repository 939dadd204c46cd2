/*
 * A long UID together with a Length(65) AuthKey char array.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_RELOGIN_REQ
	{
		public long UID;
		[Length(65)]
		public char[] AuthKey;
	}
}

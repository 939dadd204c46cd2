/*
 * A strGuildName char array declared Length(11) and an int result.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_CREATE_ACK
	{
		[Length(11)]
		public char[] strGuildName;
		public int i32Result;
	}
}

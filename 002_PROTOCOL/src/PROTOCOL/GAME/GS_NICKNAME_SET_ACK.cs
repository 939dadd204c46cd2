/*
 * A Result and a NickName char array declared Length(21).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NICKNAME_SET_ACK
	{
		public int Result;
		[Length(21)]
		public char[] NickName;
	}
}

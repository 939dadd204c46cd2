/*
 * A result, a long person ID and a strCharName char array declared Length(21).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_LEAVE_ACK
	{
		public int i32Result;
		public long i64PersonID;
		[Length(21)]
		public char[] strCharName;
	}
}

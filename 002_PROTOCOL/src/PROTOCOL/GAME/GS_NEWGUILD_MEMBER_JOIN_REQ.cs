/*
 * A long person ID, a name char array of Length(21) and a byte bApprove.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_JOIN_REQ
	{
		public long i64PersonID_NewMember;
		[Length(21)]
		public char[] strName_NewMember;
		public byte bApprove;
	}
}

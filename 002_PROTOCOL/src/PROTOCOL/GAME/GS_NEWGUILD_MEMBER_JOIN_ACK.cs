/*
 * A result, the new member's ID and a name of Length(21), an int bApprove, a NewGuildMemberInfo
 * allocated on construction, a guild name of Length(11) and the current guild ID.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_JOIN_ACK
	{
		public int i32Result;
		public long i64PersonID_NewMember;
		public int bApprove;
		[Length(21)]
		public char[] strName_NewMember;
		public PROTOCOL.COMMON.NEWGUILDMEMBER_INFO NewGuildMemberInfo = new PROTOCOL.COMMON.NEWGUILDMEMBER_INFO();
		[Length(11)]
		public char[] strGuildName;
		public long i64CurGuildID;
	}
}

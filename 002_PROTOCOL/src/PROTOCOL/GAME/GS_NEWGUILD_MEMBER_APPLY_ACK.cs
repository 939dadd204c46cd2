/*
 * A guild name array of Length(11), an int result, and an ApplicantInfo object that is allocated
 * when the instance is constructed.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_APPLY_ACK
	{
		[Length(11)]
		public char[] strGuildName;
		public int i32Result;
		public PROTOCOL.COMMON.NEWGUILDMEMBER_APPLICANT_INFO ApplicantInfo = new PROTOCOL.COMMON.NEWGUILDMEMBER_APPLICANT_INFO();
	}
}

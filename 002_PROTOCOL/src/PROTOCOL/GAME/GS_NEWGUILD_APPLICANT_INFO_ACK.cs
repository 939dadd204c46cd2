/*
 * A previous and a current guild, each given as a long ID and a char name array declared
 * Length(11).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_APPLICANT_INFO_ACK
	{
		public long i64BeforeApplicantGuildID;
		[Length(11)]
		public char[] strBeforeApplicantGuildName;
		[Length(11)]
		public char[] applicantGuildName;
		public long applicantGuildID;
	}
}

/*
 * A long guild ID and an applicantGuildName char array declared Length(11).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_APPLICANT_INFO_REQ
	{
		public long applicantGuildID;
		[Length(11)]
		public char[] applicantGuildName;
	}
}

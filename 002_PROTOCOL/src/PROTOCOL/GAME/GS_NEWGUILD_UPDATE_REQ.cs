/*
 * Two message char arrays of Length(201), with a byte isRecruit placed between them.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_UPDATE_REQ
	{
		[Length(201)]
		public char[] strGuildMessage;
		public byte isRecruit;
		[Length(201)]
		public char[] szRecruitMessage;
	}
}

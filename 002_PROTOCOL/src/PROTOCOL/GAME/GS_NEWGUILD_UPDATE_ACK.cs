/*
 * A result, two message char arrays of Length(201), and an int isRecruit placed last.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_UPDATE_ACK
	{
		public int i32Result;
		[Length(201)]
		public char[] strGuildMessage;
		[Length(201)]
		public char[] szRecruitMessage;
		public int isRecruit;
	}
}

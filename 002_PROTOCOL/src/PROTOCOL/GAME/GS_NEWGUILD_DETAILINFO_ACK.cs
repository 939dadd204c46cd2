using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_DETAILINFO_ACK
	{
		public long i64GuildID;
		public short i16Level;
		public long i64Exp;
		[Length(11)]
		public string strGuildName;
		[Length(21)]
		public string strMasterName;
		[Length(201)]
		public string strGuildMessage;
		[Length(201)]
		public char[] szRecruitMessage;
		public int isRecruit;
	}
}

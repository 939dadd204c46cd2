/*
 * Details for one guild: its long ID, a short level, a long exp, a name of Length(11), a master
 * name of Length(21), short member counts and rank, league values, and two message arrays of
 * Length(201).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_DETAILINFO_ACK
	{
		public long i64GuildID;
		public short i16Level;
		public long i64Exp;
		[Length(11)]
		public char[] strGuildName;
		[Length(21)]
		public char[] strMasterName;
		public short i16CurMemberNum;
		public short i16MaxMemberNum;
		public int i32Point;
		public int leaguePoint;
		public short i16Rank;
		public int leagueRanking;
		[Length(201)]
		public char[] strGuildMessage;
		[Length(201)]
		public char[] szRecruitMessage;
		public int isRecruit;
	}
}

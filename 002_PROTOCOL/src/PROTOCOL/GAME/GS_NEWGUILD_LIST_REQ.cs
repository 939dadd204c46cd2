/*
 * A short page number, two bool filters and a strGuildName char array declared Length(11).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_LIST_REQ
	{
		public short i16CurPageNum;
		public bool sortLeagueRanking;
		[Length(11)]
		public char[] strGuildName;
		public bool onlyRecruit;
	}
}

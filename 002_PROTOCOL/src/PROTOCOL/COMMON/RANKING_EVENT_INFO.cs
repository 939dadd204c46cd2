/*
 * Records one ranking entry: event time, score, user ID, and nickname and guild name char arrays
 * of declared lengths 21 and 11.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.COMMON
{
	public class RANKING_EVENT_INFO
	{
		public long i64EventTime;
		public int i32Score;
		public long i64UserID;
		[Length(21)]
		public char[] szNickName;
		[Length(11)]
		public char[] szGuildName;
	}
}
